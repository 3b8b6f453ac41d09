// Stands in for the Unity engine's core: object registry, messages, cloning, lookup and the scene/prefab text format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Clear()
		{
			foreach (GameObject g in objects) Mark(g);
			objects.Clear();
			doomed.Clear();
		}

		// Messages
		static MethodInfo Method(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(All).Where(x => x.Name == name).ToArray();
				m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? (hasArg ? ms.FirstOrDefault(x => x.GetParameters().Length == 0) : null);
			}
			return methods[(type, name, hasArg)] = m;
		}
		internal static bool Send(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = Method(b.GetType(), name, hasArg);
			if (m == null) return false;
			try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
			catch (ArgumentException e) { Console.WriteLine(e); }
			return true;
		}
		internal static void SendAll(GameObject g, string name, object arg)
		{
			foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToArray())
				if (!b.destroyed) Send(b, name, arg, true);
		}
		// Calls f on every enabled behaviour of active scene objects, re-checking as scripts change things.
		internal static void Each(Action<MonoBehaviour> f)
		{
			foreach (GameObject g in objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.comps.ToArray())
						if (c is MonoBehaviour b && b.on && !b.destroyed && g.activeInHierarchy) f(b);
		}
		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (c is AudioSource a && !a.awoken) { a.awoken = true; if (a.playOnAwake && a.clip != null) a.Play(); }
		}
		internal static void AwakeTree(GameObject g)
		{
			if (g.asset || !g.activeInHierarchy) return;
			foreach (Transform t in g.transform.Tree())
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.comps.ToArray()) Awake(c);
		}

		internal static Component Add(GameObject g, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1 })
					if (t != null && !t.IsAbstract && g.GetComponent(t) == null) Add(g, t);
			Component c = (Component)Activator.CreateInstance(type, true);
			g.Attach(c);
			return c;
		}

		// Lifetime
		static void Mark(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
		}
		internal static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				// Destroying a prefab loaded as an asset is silently ignored; Unity refuses it
				// with an error.
				if (g.asset) return;
				Transform[] tree = g.transform.Tree().ToArray();
				foreach (Transform t in tree)
					foreach (MonoBehaviour b in t.gameObject.comps.OfType<MonoBehaviour>().ToArray())
						if (b.awoken) Send(b, "OnDestroy");
				if (g.transform.parentTransform != null) g.transform.parentTransform.kids.Remove(g.transform);
				foreach (Transform t in tree) { Mark(t.gameObject); objects.Remove(t.gameObject); }
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
				c.destroyed = true;
				c.go?.comps.Remove(c);
			}
			else if (!(o is Transform)) o.destroyed = true;
		}
		internal static void EndOfFrame()
		{
			while (doomed.Count > 0)
			{
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list) Kill(o);
			}
		}

		// Instantiate
		internal static Object Clone(Object orig, Vector3? pos, Quaternion? rot)
		{
			if (!orig) throw new ArgumentException("The Object you want to instantiate is null.");
			// Anything that is neither a GameObject nor a Component comes back as the same object,
			// whereas Unity's Instantiate makes a new copy, for example of a Material.
			if (!(orig is GameObject) && !(orig is Component)) return orig;
			GameObject src = orig as GameObject ?? ((Component)orig).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(src.transform, null, map);
			foreach (KeyValuePair<Object, Object> kv in map.ToArray())
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			copy.name = src.name + "(Clone)";
			copy.transform.lp = pos ?? src.transform.position;
			if (rot.HasValue) copy.transform.rotation = rot.Value;
			AwakeTree(copy);
			return map[orig];
		}
		static GameObject Copy(Transform t, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject o = t.gameObject, g = new GameObject(o.name, false) { layer = o.layer, tag = o.tag, self = o.self };
			map[o] = g;
			map[t] = g.transform;
			g.transform.lp = t.lp;
			g.transform.ls = t.ls;
			g.transform.le = t.le;
			if (parent != null) { g.transform.parentTransform = parent; parent.kids.Add(g.transform); }
			foreach (Component c in o.comps.Skip(1).ToArray())
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform k in t.kids) Copy(k, g.transform, map);
			return g;
		}
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			to.on = from.on;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(All))
					if (!f.IsInitOnly && (engine || f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField))))
					{
						object v = f.GetValue(from);
						f.SetValue(to, engine && v is Material m ? new Material(m) : Remap(v, map));
					}
			}
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) n.Add(Remap(x, map));
				return n;
			}
			// Class instances that are not engine objects, arrays or generic lists end up shared
			// by the original and the clone. Unity copies serializable classes by value and leaves
			// fields of types it does not serialize, such as dictionaries, at their initial value.
			return v;
		}

		// GameObject.Find: "/a/b" from a root, "a/b" by its tail at any depth, "b" anywhere; active objects only.
		internal static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject r in objects.Where(g => g.transform.parentTransform == null).ToArray())
				foreach (Transform t in r.transform.Tree())
				{
					if (t.name != parts[parts.Length - 1] || !t.gameObject.activeInHierarchy) continue;
					Transform p = t;
					int i = parts.Length - 1;
					while (i >= 0 && p != null && p.name == parts[i]) { p = p.parentTransform; i--; }
					if (i < 0 && (!rooted || p == null)) return t.gameObject;
				}
			return null;
		}

		// The text format: one line per object, "<path> [pos=x,y,z] [scale=x,y,z] [rot=x,y,z] [layer=N] [tag=T] [inactive] [Comp(f=v;...)]..."
		internal static List<GameObject> Parse(string file, bool asset)
		{
			Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
			List<GameObject> roots = new List<GameObject>();
			List<Action> fields = new List<Action>();
			Func<string, GameObject> get = null;
			get = p =>
			{
				if (made.TryGetValue(p, out GameObject g)) return g;
				int cut = p.LastIndexOf('/');
				g = new GameObject(p.Substring(cut + 1), asset);
				if (cut < 0) roots.Add(g);
				else { g.transform.parentTransform = get(p.Substring(0, cut)).transform; g.transform.parentTransform.kids.Add(g.transform); }
				return made[p] = g;
			};
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line == "" || line.StartsWith("#")) continue;
				List<string> tokens = Split(line, ' ', '\t');
				GameObject g = get(tokens[0].Trim('/'));
				foreach (string tok in tokens.Skip(1))
				{
					int eq = tok.IndexOf('='), par = tok.IndexOf('(');
					string key = eq > 0 && (par < 0 || eq < par) ? tok.Substring(0, eq) : null, val = key == null ? null : tok.Substring(eq + 1);
					if (key == "pos") g.transform.lp = (Vector3)Value(val, typeof(Vector3), null);
					else if (key == "scale") g.transform.ls = (Vector3)Value(val, typeof(Vector3), null);
					else if (key == "rot") g.transform.le = (Vector3)Value(val, typeof(Vector3), null);
					else if (key == "layer") g.layer = int.Parse(val);
					else if (key == "tag") g.tag = val;
					else if (tok == "inactive") g.self = false;
					else
					{
						string name = par < 0 ? tok : tok.Substring(0, par);
						Type type = FindType(name) ?? throw new Exception(file + ": unknown component " + name);
						Component c = g.GetComponents(type).FirstOrDefault(x => x.GetType() == type) ?? Add(g, type);
						if (par >= 0)
							foreach (string f in Split(tok.Substring(par + 1, tok.LastIndexOf(')') - par - 1), ';'))
							{
								int e = f.IndexOf('=');
								string fn = f.Substring(0, e).Trim(), fv = f.Substring(e + 1).Trim();
								fields.Add(() => Set(c, fn, fv, p => made.TryGetValue(p.Trim('/'), out GameObject r) ? r : null));
							}
					}
				}
			}
			foreach (Action a in fields) a();
			return roots;
		}
		static List<string> Split(string s, params char[] seps)
		{
			List<string> parts = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i <= s.Length; i++)
			{
				if (i < s.Length && s[i] == '(') depth++;
				else if (i < s.Length && s[i] == ')') depth--;
				else if (i == s.Length || depth == 0 && seps.Contains(s[i]))
				{
					if (i > start) parts.Add(s.Substring(start, i - start));
					start = i + 1;
				}
			}
			return parts;
		}
		static void Set(Component c, string name, string value, Func<string, GameObject> lookup)
		{
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All);
				if (f != null) { f.SetValue(c, Value(value, f.FieldType, lookup)); return; }
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null && p.CanWrite) { p.SetValue(c, Value(value, p.PropertyType, lookup)); return; }
			}
			throw new Exception(c.GetType().Name + " has no field " + name);
		}
		static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
		static object Value(string s, Type t, Func<string, GameObject> lookup)
		{
			if (s.StartsWith("/") && lookup != null)
			{
				GameObject g = lookup(s);
				return g == null || t.IsAssignableFrom(typeof(GameObject)) ? g : t == typeof(Transform) ? g.transform : (object)g.GetComponent(t);
			}
			if (s.StartsWith("res:"))
			{
				Object o = Resources.Load(s.Substring(4));
				return o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : o;
			}
			string[] n = s.Split(',');
			if (t == typeof(Vector3) || t == typeof(Vector2)) { Vector3 v = new Vector3(Float(n[0]), Float(n[1]), n.Length > 2 ? Float(n[2]) : 0); return t == typeof(Vector2) ? (object)(Vector2)v : v; }
			if (t == typeof(Color)) return new Color(Float(n[0]), Float(n[1]), Float(n[2]), n.Length > 3 ? Float(n[3]) : 1);
			if (t == typeof(Rect)) return new Rect(Float(n[0]), Float(n[1]), Float(n[2]), Float(n[3]));
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), n.Length);
				for (int i = 0; i < n.Length; i++) a.SetValue(Value(n[i].Trim(), t.GetElementType(), lookup), i);
				return a;
			}
			if (t == typeof(bool)) return bool.Parse(s);
			if (!t.IsPrimitive) return s;
			return Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
		}
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "Game"))
				try { Assembly.Load("Game"); } catch (Exception) { }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try { t = a.GetTypes().FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x)); }
				catch (ReflectionTypeLoadException) { }
				if (t != null) break;
			}
			return types[name] = t;
		}
	}
}
