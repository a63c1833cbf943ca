/*
 * Replaces UnityEngine.Debug with a class of the same name in the global namespace, and every
 * logging, drawing and break method in it does nothing. Types in the global namespace are found
 * before types brought in by using directives, so unqualified Debug calls in files that import
 * UnityEngine at the top level resolve to this class. Each method carries Conditional("RELEASE").
 * Where the calling file does not define RELEASE, the compiler removes the call and never
 * evaluates its arguments. Where it does, the call reaches an empty body.
 */
using System;
using UnityEngine;

public static class Debug
{
	[System.Diagnostics.Conditional("RELEASE")]
	public static void Break()
	{
	}

 
	[System.Diagnostics.Conditional("RELEASE")]
	public static void ClearDeveloperConsole()
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void DebugBreak()
	{
	}

	/// <summary>
	/// None of the four DrawLine overloads draws anything, whatever color, duration or depthTest is
	/// passed.
	/// </summary>
	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawLine(Vector3 start, Vector3 end)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawRay(Vector3 start, Vector3 dir)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
	{
	}



	/// <summary>
	/// Messages never reach the Unity console through this class, so code that needs real output
	/// must name UnityEngine.Debug in full.
	/// </summary>
	[System.Diagnostics.Conditional("RELEASE")]
	public static void Log(System.Object message)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void Log(System.Object message, UnityEngine.Object context)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogError(System.Object message)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogError(System.Object message, UnityEngine.Object context)
	{
	}
    
	/// <summary>
	/// When the call site lacks RELEASE, the whole call is dropped and the params array for args is
	/// never built.
	/// </summary>
	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogErrorFormat(string format, params object[] args)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
	{
	}
    

	/// <summary>
	/// Exceptions passed here are neither logged nor rethrown, so they vanish without a trace.
	/// </summary>
	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogException(System.Exception exception)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogException(System.Exception exception, UnityEngine.Object context)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogWarning(System.Object message)
	{
	}

	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogWarning(System.Object message, UnityEngine.Object context)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogWarningFormat(string format, params object[] args)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogFormat(System.Object message, params object[] args)
	{
	}
    
	[System.Diagnostics.Conditional("RELEASE")]
	public static void LogFormat(System.Object message, String format, params object[] args)
	{
	}
}
