// Stand-in for the iTween tweening library: MoveTo, RotateTo, ColorTo and FadeTo as a component on the target, advanced in its Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One running tween, added as a component to the object it animates (as the real iTween does).
/// Arguments come in a Hashtable (see <see cref="Hash"/>) with case-insensitive keys:
/// x, y, z, position, rotation, islocal, time (default 1), delay, easetype (default easeOutExpo),
/// looptype (none, loop, pingPong), alpha/amount (FadeTo), color and r/g/b/a (ColorTo),
/// onstart/onupdate/oncomplete with their *target (GameObject, default the tweened object) and
/// *params (a value passed with the message). Callbacks are sent by name with SendMessage: onupdate
/// every frame the tween moves, oncomplete once at the end. Loops never complete.
/// The tween advances by Time.deltaTime in Update, so it pauses while its object is inactive.
/// A new tween of the same kind on the same object (FadeTo and ColorTo count as one kind) replaces
/// the older one.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    private enum Kind
    {
        Move,
        Rotate,
        Color,
    }

    [NonSerialized] private Kind _kind;
    [NonSerialized] private Hashtable _args;
    [NonSerialized] private bool _configured;
    [NonSerialized] private bool _stopped;
    [NonSerialized] private bool _begun;
    [NonSerialized] private float _time = 1f;
    [NonSerialized] private float _delayLeft;
    [NonSerialized] private float _running;
    [NonSerialized] private bool _forward = true;
    [NonSerialized] private LoopType _loop = LoopType.none;
    [NonSerialized] private Func<float, float> _ease;
    [NonSerialized] private bool _isLocal;

    // Move / Rotate
    [NonSerialized] private Vector3 _fromV;
    [NonSerialized] private Vector3 _toV;

    // Color / Fade
    [NonSerialized] private readonly List<Graphic> _graphics = new List<Graphic>();
    [NonSerialized] private readonly List<SpriteRenderer> _sprites = new List<SpriteRenderer>();
    [NonSerialized] private readonly List<Color> _fromColors = new List<Color>();
    [NonSerialized] private readonly List<Color> _toColors = new List<Color>();

    /// <summary>True until the tween has completed or been stopped.</summary>
    public bool isRunning => _configured && !_stopped;

    // ---------------------------------------------------------------- public API

    /// <summary>Builds a case-insensitive argument table from name, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        if (args == null) return table;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            var key = args[i] as string;
            if (key == null) continue;
            table[key] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);

    public static void MoveTo(GameObject target, Vector3 position, float time) =>
        Launch(target, Kind.Move, Hash("position", position, "time", time));

    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);

    public static void RotateTo(GameObject target, Vector3 rotation, float time) =>
        Launch(target, Kind.Rotate, Hash("rotation", rotation, "time", time));

    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, Kind.Color, args);

    public static void ColorTo(GameObject target, Color color, float time) =>
        Launch(target, Kind.Color, Hash("color", color, "time", time));

    /// <summary>Tweens the alpha of every Graphic and SpriteRenderer on the object and its children.</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        var copy = Normalize(args);
        object alpha = copy.ContainsKey("alpha") ? copy["alpha"] : (copy.ContainsKey("amount") ? copy["amount"] : null);
        copy.Remove("color");
        copy.Remove("r");
        copy.Remove("g");
        copy.Remove("b");
        if (alpha != null) copy["a"] = alpha;
        Launch(target, Kind.Color, copy);
    }

    public static void FadeTo(GameObject target, float alpha, float time) =>
        FadeTo(target, Hash("alpha", alpha, "time", time));

    /// <summary>Stops (and removes) every tween on the object.</summary>
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) t.Kill();
    }

    /// <summary>Stops every tween on the object and, if asked, on its children.</summary>
    public static void Stop(GameObject target, bool includechildren)
    {
        if (target == null) return;
        if (!includechildren)
        {
            Stop(target);
            return;
        }
        foreach (var t in target.GetComponentsInChildren<iTween>(true)) t.Kill();
    }

    // ---------------------------------------------------------------- setup

    private static Hashtable Normalize(Hashtable args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        if (args == null) return table;
        foreach (DictionaryEntry e in args)
        {
            var key = e.Key as string;
            if (key != null) table[key] = e.Value;
        }
        return table;
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        if (target == null) return;
        var table = Normalize(args);
        foreach (var old in target.GetComponents<iTween>())
        {
            if (old._configured && !old._stopped && old._kind == kind) old.Kill();
        }
        var tween = target.AddComponent<iTween>();
        tween.Configure(kind, table);
    }

    private void Configure(Kind kind, Hashtable args)
    {
        _kind = kind;
        _args = args;
        _time = Mathf.Max(0f, GetFloat("time", 1f));
        _delayLeft = Mathf.Max(0f, GetFloat("delay", 0f));
        _isLocal = GetBool("islocal", false);
        _ease = EaseFor(args.ContainsKey("easetype") ? args["easetype"] : null);
        _loop = ParseLoop(args.ContainsKey("looptype") ? args["looptype"] : null);
        if (_time <= 0f) _loop = LoopType.none;
        _configured = true;
    }

    private void Kill()
    {
        if (_stopped) return;
        _stopped = true;
        Destroy(this);
    }

    // ---------------------------------------------------------------- running

    private void Update()
    {
        if (!_configured || _stopped) return;
        float dt = Time.deltaTime;
        if (_delayLeft > 0f)
        {
            _delayLeft -= dt;
            if (_delayLeft > 0f) return;
        }
        if (!_begun)
        {
            _begun = true;
            Begin();
            if (_stopped) return;
            Send("onstart");
            if (_stopped) return;
        }

        _running += dt;
        float p = _time <= 0f ? 1f : Mathf.Clamp01(_running / _time);
        bool reachedEnd = p >= 1f;
        Apply(_ease(_forward ? p : 1f - p));

        if (reachedEnd)
        {
            if (_loop == LoopType.none)
            {
                Send("onupdate");
                _stopped = true;
                Destroy(this);
                Send("oncomplete");
                return;
            }
            _running = _running - _time;
            if (_running < 0f || _running >= _time) _running = 0f;
            if (_loop == LoopType.pingPong) _forward = !_forward;
        }
        Send("onupdate");
    }

    private void Begin()
    {
        switch (_kind)
        {
            case Kind.Move:
            {
                _fromV = _isLocal ? transform.localPosition : transform.position;
                Vector3 to = _fromV;
                if (_args.ContainsKey("position"))
                {
                    object v = _args["position"];
                    if (v is Vector3) to = (Vector3)v;
                    else if (v is Transform t && t != null) to = _isLocal ? t.localPosition : t.position;
                }
                _toV = ApplyXyz(to);
                break;
            }
            case Kind.Rotate:
            {
                _fromV = _isLocal ? transform.localEulerAngles : transform.eulerAngles;
                Vector3 to = _fromV;
                if (_args.ContainsKey("rotation"))
                {
                    object v = _args["rotation"];
                    if (v is Vector3) to = (Vector3)v;
                    else if (v is Transform t && t != null) to = _isLocal ? t.localEulerAngles : t.eulerAngles;
                }
                _toV = ApplyXyz(to);
                break;
            }
            case Kind.Color:
            {
                _graphics.Clear();
                _sprites.Clear();
                _fromColors.Clear();
                _toColors.Clear();
                foreach (var g in GetComponentsInChildren<Graphic>(true))
                {
                    _graphics.Add(g);
                    _fromColors.Add(g.color);
                }
                foreach (var s in GetComponentsInChildren<SpriteRenderer>(true))
                {
                    _sprites.Add(s);
                    _fromColors.Add(s.color);
                }
                foreach (var c in _fromColors) _toColors.Add(TargetColor(c));
                break;
            }
        }
    }

    private Vector3 ApplyXyz(Vector3 v)
    {
        if (_args.ContainsKey("x")) v.x = GetFloat("x", v.x);
        if (_args.ContainsKey("y")) v.y = GetFloat("y", v.y);
        if (_args.ContainsKey("z")) v.z = GetFloat("z", v.z);
        return v;
    }

    private Color TargetColor(Color current)
    {
        Color c = current;
        if (_args.ContainsKey("color") && _args["color"] is Color) c = (Color)_args["color"];
        if (_args.ContainsKey("r")) c.r = GetFloat("r", c.r);
        if (_args.ContainsKey("g")) c.g = GetFloat("g", c.g);
        if (_args.ContainsKey("b")) c.b = GetFloat("b", c.b);
        if (_args.ContainsKey("a")) c.a = GetFloat("a", c.a);
        return c;
    }

    private void Apply(float t)
    {
        switch (_kind)
        {
            case Kind.Move:
            {
                var v = new Vector3(
                    _fromV.x + (_toV.x - _fromV.x) * t,
                    _fromV.y + (_toV.y - _fromV.y) * t,
                    _fromV.z + (_toV.z - _fromV.z) * t);
                if (_isLocal) transform.localPosition = v;
                else transform.position = v;
                break;
            }
            case Kind.Rotate:
            {
                var v = new Vector3(
                    AngleLerp(_fromV.x, _toV.x, t),
                    AngleLerp(_fromV.y, _toV.y, t),
                    AngleLerp(_fromV.z, _toV.z, t));
                if (_isLocal) transform.localEulerAngles = v;
                else transform.eulerAngles = v;
                break;
            }
            case Kind.Color:
            {
                int i = 0;
                foreach (var g in _graphics)
                {
                    if (g != null) g.color = ColorLerp(_fromColors[i], _toColors[i], t);
                    i++;
                }
                foreach (var s in _sprites)
                {
                    if (s != null) s.color = ColorLerp(_fromColors[i], _toColors[i], t);
                    i++;
                }
                break;
            }
        }
    }

    // Interpolates an angle in degrees along the shorter way round (iTween's behaviour).
    private static float AngleLerp(float from, float to, float t)
    {
        float diff = to - from;
        if (diff > 180f) diff -= 360f;
        else if (diff < -180f) diff += 360f;
        return from + diff * t;
    }

    private static Color ColorLerp(Color a, Color b, float t)
    {
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    private void Send(string key)
    {
        if (!_args.ContainsKey(key)) return;
        object callback = _args[key];
        object param = _args.ContainsKey(key + "params") ? _args[key + "params"] : null;
        if (callback is Action<object> withParam)
        {
            withParam(param);
            return;
        }
        if (callback is Action plain)
        {
            plain();
            return;
        }
        var name = callback as string;
        if (string.IsNullOrEmpty(name)) return;
        GameObject receiver = gameObject;
        if (_args.ContainsKey(key + "target"))
        {
            object t = _args[key + "target"];
            if (t is GameObject go) receiver = go;
            else if (t is Component c && c != null) receiver = c.gameObject;
            else if (t != null) receiver = null;
        }
        if (receiver == null) return;
        if (param != null) receiver.SendMessage(name, param);
        else receiver.SendMessage(name);
    }

    // ---------------------------------------------------------------- argument parsing

    private float GetFloat(string key, float fallback)
    {
        if (!_args.ContainsKey(key)) return fallback;
        object v = _args[key];
        if (v == null) return fallback;
        try
        {
            return Convert.ToSingle(v, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return fallback;
        }
    }

    private bool GetBool(string key, bool fallback)
    {
        if (!_args.ContainsKey(key)) return fallback;
        object v = _args[key];
        if (v is bool b) return b;
        if (v is string s && bool.TryParse(s, out b)) return b;
        return fallback;
    }

    private static LoopType ParseLoop(object v)
    {
        if (v == null) return LoopType.none;
        if (v is LoopType lt) return lt;
        switch (v.ToString().ToLowerInvariant())
        {
            case "loop": return LoopType.loop;
            case "pingpong": return LoopType.pingPong;
            default: return LoopType.none;
        }
    }

    private static Func<float, float> EaseFor(object v)
    {
        string name = v == null ? "easeoutexpo" : v.ToString().ToLowerInvariant();
        switch (name)
        {
            case "linear": return t => t;
            case "easeinquad": return t => t * t;
            case "easeoutquad": return t => 1f - (1f - t) * (1f - t);
            case "easeinoutquad": return t => t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case "easeincubic": return t => t * t * t;
            case "easeoutcubic": return t => 1f - (1f - t) * (1f - t) * (1f - t);
            case "easeinoutcubic": return t => t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            case "easeinsine": return t => 1f - (float)Math.Cos(t * Math.PI / 2);
            case "easeoutsine": return t => (float)Math.Sin(t * Math.PI / 2);
            case "easeinoutsine": return t => 0.5f - 0.5f * (float)Math.Cos(t * Math.PI);
            case "easeinexpo": return t => t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
            case "easeoutexpo": return t => t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case "easeinoutexpo":
                return t => t <= 0f ? 0f : t >= 1f ? 1f
                    : t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
            default: return t => t;
        }
    }
}
