// Stand-in for the iTween tweening library: MoveTo, RotateTo, ColorTo and FadeTo as a component on the target, advanced in its Update.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Keys (any case): y, rotation, color, alpha, time (default 1), easetype (linear, easeInCubic,
// else easeOutExpo), looptype pingPong (never completes), onupdate/oncomplete sent by name to *target or this
// object. Color tweens change every Graphic below the object. A new tween of the same kind replaces the old one.
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Each tween is a component added to its target that captures its start values on its first
    /// Update and then steps by Time.deltaTime. Unlike the real library, any named ease other than
    /// easeInCubic runs linear, and FadeTo is the same as ColorTo on every Graphic below the
    /// target.
    /// </summary>
    enum Kind { Move, Rotate, Color }

    [NonSerialized] Kind _kind;
    [NonSerialized] Hashtable _args;
    [NonSerialized] bool _stopped, _begun, _pingPong, _forward = true;
    [NonSerialized] float _time, _running;
    [NonSerialized] Vector3 _from, _to;
    [NonSerialized] Graphic[] _graphics;
    [NonSerialized] Color[] _fromC, _toC;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, args);
    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, Kind.Color, args);
    public static void FadeTo(GameObject target, Hashtable args) => Launch(target, Kind.Color, args);

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (var old in target.GetComponents<iTween>())
            if (old._kind == kind && !old._stopped) { old._stopped = true; Destroy(old); }
        var tw = target.AddComponent<iTween>();
        tw._kind = kind;
        tw._args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tw._time = Mathf.Max(0f, tw.Float("time", 1f));
        tw._pingPong = tw._time > 0f && tw._args["looptype"]?.ToString().ToLowerInvariant() == "pingpong";
    }

    void Update()
    {
        if (_stopped) return;
        if (!_begun) { _begun = true; Begin(); }
        _running += Time.deltaTime;
        float p = _time <= 0f ? 1f : Mathf.Clamp01(_running / _time);
        Apply(Ease(_forward ? p : 1f - p));
        if (p >= 1f)
        {
            if (!_pingPong)
            {
                Send("onupdate");
                _stopped = true;
                Destroy(this);
                Send("oncomplete");
                return;
            }
            _running -= _time;
            if (_running < 0f || _running >= _time) _running = 0f;
            _forward = !_forward;
        }
        Send("onupdate");
    }

    void Begin()
    {
        if (_kind == Kind.Color)
        {
            _graphics = GetComponentsInChildren<Graphic>(true);
            _fromC = Array.ConvertAll(_graphics, g => g.color);
            _toC = Array.ConvertAll(_fromC, c =>
            {
                if (_args["color"] is Color to) c = to;
                c.a = Float("alpha", c.a);
                return c;
            });
            return;
        }
        _from = _kind == Kind.Move ? transform.position : transform.eulerAngles;
        _to = _kind == Kind.Rotate && _args["rotation"] is Vector3 v ? v : _from;
        _to = new Vector3(_to.x, Float("y", _to.y), _to.z);
    }

    void Apply(float t)
    {
        if (_kind == Kind.Move) transform.position = _from + (_to - _from) * t;
        else if (_kind == Kind.Rotate) transform.eulerAngles = new Vector3(AngleLerp(_from.x, _to.x, t), AngleLerp(_from.y, _to.y, t), AngleLerp(_from.z, _to.z, t));
        else for (int i = 0; i < _graphics.Length; i++) if (_graphics[i] != null) _graphics[i].color = Color.Lerp(_fromC[i], _toC[i], t);
    }

    // The shorter way round, as iTween turns.
    static float AngleLerp(float from, float to, float t)
    {
        float d = to - from;
        d = d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        return from + d * t;
    }

    float Ease(float t) => _args["easetype"]?.ToString().ToLowerInvariant() switch
    {
        null => t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t),
        "easeincubic" => t * t * t,
        _ => t,
    };

    void Send(string key)
    {
        if (_args[key] is string name) ((_args[key + "target"] as GameObject) ?? gameObject).SendMessage(name);
    }

    float Float(string key, float fallback) => _args[key] == null ? fallback : Convert.ToSingle(_args[key], System.Globalization.CultureInfo.InvariantCulture);
}
