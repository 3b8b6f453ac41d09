// Shared by the service stand-ins: prints one line per call, as service.call(arguments).
using System.Collections.Generic;
using System.Linq;

static class ServiceLog
{
	public static void Call(string call, params object[] args)
	{
		UnityEngine.Debug.Log(call + "(" + string.Join(", ", args.Select(Format)) + ")");
	}

	static string Format(object a)
	{
		if (a is string s) return "\"" + s + "\"";
		if (a is bool b) return b ? "true" : "false";
		if (a is Dictionary<string, string> d) return "{" + string.Join(", ", d.Select(p => Format(p.Key) + ": " + Format(p.Value))) + "}";
		if (a is System.Enum) return a.GetType().Name + "." + a;
		return a == null ? "null" : a.ToString();
	}
}
