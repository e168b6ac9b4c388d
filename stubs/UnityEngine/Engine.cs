// Stand-in for Unity's engine (UnityEngine): the player loop, lifecycle messages, coroutines, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The lifecycle methods a script type declares (null where it has none).</summary>
	internal sealed class ScriptMessages
	{
		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy;
	}

	internal static class Engine
	{
		/// <summary>Scene objects (not assets) in creation order; destroyed ones are dropped at the end of a frame.</summary>
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		/// <summary>Scripts on scene objects in creation order.</summary>
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_DestroyQueue = new List<Object>();
		internal static readonly List<string> s_SceneNames = new List<string>();
		internal static readonly List<Action> s_SceneBuilds = new List<Action>();
		internal static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();
		internal static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_FrameKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_LastFrameKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<string> s_PendingButtons = new HashSet<string>();
		internal static readonly HashSet<string> s_FrameButtons = new HashSet<string>();
		internal static readonly List<string> s_Errors = new List<string>();
		internal static int s_AssetDepth;
		internal static bool s_BuildingScene;
		internal static bool s_InFrame;
		internal static bool s_Dirty;
		internal static object s_QueuedLevel;
		internal static double s_Time;
		internal static int s_FrameCount;
		/// <summary>
		/// Every frame advances time by exactly this step, unlike Unity, where deltaTime follows
		/// real frame length. A WaitForSeconds(1) started in frame 1 at time 0 resumes in frame 51,
		/// the first frame run at time 1.0.
		/// </summary>
		internal const float DeltaTime = 0.02f;
		internal const double Epsilon = 1e-5;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly Dictionary<Type, ScriptMessages> s_Messages = new Dictionary<Type, ScriptMessages>();

		// ---- errors

		internal static void Error(string text)
		{
			s_Errors.Add(text);
			Console.WriteLine("Error: " + text);
		}

		internal static void Exception(Exception e)
		{
			s_Errors.Add(e.GetType().Name + ": " + e.Message);
			Console.WriteLine(e.ToString());
		}

		// ---- messages

		/// <summary>Instance methods of that name with at most one parameter, from the script's own class down to the engine's classes.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName))
				s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
							&& !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				byName[name] = found = list.ToArray();
			}
			return found;
		}

		static MethodInfo NoArgument(Type type, string name)
		{
			foreach (MethodInfo m in Methods(type, name))
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}

		internal static ScriptMessages MessagesOf(MonoBehaviour b)
		{
			if (b.m_Messages == null)
			{
				Type t = b.GetType();
				if (!s_Messages.TryGetValue(t, out b.m_Messages))
				{
					ScriptMessages m = new ScriptMessages();
					m.Awake = NoArgument(t, "Awake");
					m.OnEnable = NoArgument(t, "OnEnable");
					m.Start = NoArgument(t, "Start");
					m.Update = NoArgument(t, "Update");
					m.LateUpdate = NoArgument(t, "LateUpdate");
					m.OnGUI = NoArgument(t, "OnGUI");
					m.OnDisable = NoArgument(t, "OnDisable");
					m.OnDestroy = NoArgument(t, "OnDestroy");
					s_Messages[t] = b.m_Messages = m;
				}
			}
			return b.m_Messages;
		}

		/// <summary>Calls a method; an exception is logged and counted, and null returned.</summary>
		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Exception(e);
				return null;
			}
		}

		/// <summary>A method by name for SendMessage/StartCoroutine: one taking value when it fits, else one without parameters.</summary>
		internal static MethodInfo PickMethod(Type type, string name, object value)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (none == null)
						none = m;
				}
				else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					one = m;
			}
			if (value != null)
				return one ?? none;
			return none ?? one;
		}

		internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			if (go.m_Destroyed || !go.activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour))
					continue;
				MethodInfo m = PickMethod(c.GetType(), methodName, value);
				if (m == null)
					continue;
				received = true;
				object result = Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
				if (result is IEnumerator)
					StartCoroutine((MonoBehaviour)c, (IEnumerator)result, methodName);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Error("SendMessage " + methodName + " has no receiver!");
		}

		// ---- lifecycle

		/// <summary>Awake (once) then OnEnable (when enabled) for a script on an active scene object; nothing while a scene is being built.</summary>
		internal static void Wake(MonoBehaviour b)
		{
			GameObject go = b.m_GameObject;
			if (b.m_Destroyed || (object)go == null || go.m_IsAsset || s_BuildingScene || !go.activeInHierarchy)
				return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Invoke(b, MessagesOf(b).Awake, null);
				if (b.m_Destroyed || !go.activeInHierarchy)
					return;
			}
			if (b.m_Enabled && !b.m_Live)
			{
				b.m_Live = true;
				Invoke(b, MessagesOf(b).OnEnable, null);
			}
		}

		internal static void Sleep(MonoBehaviour b)
		{
			if (!b.m_Live)
				return;
			b.m_Live = false;
			Invoke(b, MessagesOf(b).OnDisable, null);
		}

		/// <summary>Wakes the scripts of an object and its children, in hierarchy order.</summary>
		internal static void WakeTree(GameObject go)
		{
			if (go.m_Destroyed || !go.m_ActiveSelf)
				return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour)
					Wake((MonoBehaviour)c);
			foreach (Transform child in go.transform.m_Children.ToArray())
				WakeTree(child.m_GameObject);
		}

		/// <summary>The object's active state in the hierarchy changed: OnEnable/Awake, or OnDisable and its coroutines stop.</summary>
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.m_IsAsset)
				return;
			if (nowActive)
			{
				WakeTree(go);
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if ((object)b == null)
						continue;
					Sleep(b);
					foreach (Coroutine co in s_Coroutines)
						if (ReferenceEquals(co.m_Owner, b))
							co.m_Done = true;
				}
			}
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.m_Children)
				CollectTree(child.m_GameObject, tree);
		}

		// ---- destroy

		static bool IsProtectedAsset(GameObject go)
		{
			if (go.m_IsAsset && s_AssetDepth == 0)
			{
				Error("Destroying assets is not permitted to avoid data loss.");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Destroys at once: OnDisable then OnDestroy (for awoken scripts), the object leaves its
		/// parent, and it and its children compare equal to null from then on.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if ((object)go != null)
			{
				if (IsProtectedAsset(go))
					return;
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour)
							Sleep((MonoBehaviour)c);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken && !c.m_Destroyed)
							Invoke(c, MessagesOf((MonoBehaviour)c).OnDestroy, null);
				foreach (GameObject g in tree)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components)
						c.m_Destroyed = true;
				}
				Transform parent = go.transform.m_Parent;
				if ((object)parent != null)
					parent.m_Children.Remove(go.transform);
				s_Dirty = true;
			}
			else if ((object)comp != null)
			{
				if (comp is Transform)
				{
					Error("Destroying the transform component is not allowed.");
					return;
				}
				if ((object)comp.m_GameObject != null && IsProtectedAsset(comp.m_GameObject))
					return;
				MonoBehaviour b = comp as MonoBehaviour;
				if ((object)b != null)
				{
					Sleep(b);
					if (b.m_Awoken)
						Invoke(b, MessagesOf(b).OnDestroy, null);
				}
				comp.m_Destroyed = true;
				if ((object)comp.m_GameObject != null)
					comp.m_GameObject.m_Components.Remove(comp);
				s_Dirty = true;
			}
			else
				obj.m_Destroyed = true;
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Error("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
		static void Advance(Coroutine c)
		{
			c.m_LastFrame = s_FrameCount;
			c.m_ResumeAt = 0;
			c.m_WaitFor = null;
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Exception(e);
				more = false;
			}
			if (!more)
			{
				c.m_Done = true;
				// as in Unity, a coroutine waiting for this one goes on in the same frame
				foreach (Coroutine w in s_Coroutines.ToArray())
					if (ReferenceEquals(w.m_WaitFor, c) && !w.m_Done && !w.m_Owner.m_Destroyed && w.m_Owner.m_GameObject.activeInHierarchy && w.m_LastFrame != s_FrameCount)
						Advance(w);
				return;
			}
			object y = c.m_Routine.Current;
			if (y is WaitForSeconds)
				c.m_ResumeAt = s_Time + ((WaitForSeconds)y).m_Seconds;
			else if (y is Coroutine)
				c.m_WaitFor = (Coroutine)y;
			else if (y is IEnumerator)
				c.m_WaitFor = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
		}

		static void RunCoroutines()
		{
			int n = s_Coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = s_Coroutines[i];
				if (c.m_Done)
					continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
				{
					c.m_Done = true;
					continue;
				}
				if (c.m_LastFrame == s_FrameCount || (c.m_WaitFor != null && !c.m_WaitFor.m_Done) || c.m_ResumeAt > s_Time + Epsilon)
					continue;
				Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- frames

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, OnGUI, then end-of-frame Destroy and a queued LoadLevel.</summary>
		internal static void Step()
		{
			s_FrameCount++;
			s_InFrame = true;
			s_FrameKeys.Clear();
			s_FrameKeys.UnionWith(s_PendingKeys);
			s_PendingKeys.Clear();
			try
			{
				for (int i = 0; i < s_Behaviours.Count; i++)
				{
					MonoBehaviour b = s_Behaviours[i];
					if (b.m_Live && !b.m_Started && !b.m_Destroyed)
					{
						b.m_Started = true;
						object result = Invoke(b, MessagesOf(b).Start, null);
						if (result is IEnumerator)
							StartCoroutine(b, (IEnumerator)result, "Start");
					}
				}
				RunMessage(m => m.Update);
				RunCoroutines();
				RunMessage(m => m.LateUpdate);
				s_FrameButtons.Clear();
				s_FrameButtons.UnionWith(s_PendingButtons);
				s_PendingButtons.Clear();
				// OnGUI runs once per frame here. Unity calls it several times a frame, once per
				// GUI event such as layout, repaint and input.
				RunMessage(m => m.OnGUI);
				s_FrameButtons.Clear();
				EndOfFrame();
				s_InFrame = false;
				if (s_QueuedLevel != null)
				{
					object level = s_QueuedLevel;
					s_QueuedLevel = null;
					LoadScene(level);
				}
			}
			finally
			{
				s_LastFrameKeys.Clear();
				s_LastFrameKeys.UnionWith(s_FrameKeys);
				s_FrameKeys.Clear();
				s_InFrame = false;
				s_Time += DeltaTime;
			}
		}

		static void RunMessage(Func<ScriptMessages, MethodInfo> which)
		{
			int n = s_Behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = s_Behaviours[i];
				if (b.m_Live && b.m_Started && !b.m_Destroyed)
				{
					MethodInfo m = which(MessagesOf(b));
					if (m != null)
						Invoke(b, m, null);
				}
			}
		}

		static void EndOfFrame()
		{
			if (s_DestroyQueue.Count > 0)
			{
				Object[] due = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in due)
					DestroyNow(o);
			}
			if (s_Dirty)
			{
				s_Dirty = false;
				s_Objects.RemoveAll(o => o.m_Destroyed);
				s_Behaviours.RemoveAll(b => b.m_Destroyed);
			}
		}

		/// <summary>Something left to do: a coroutine, a queued load or destroy, a script not started, or an IHostPending script busy.</summary>
		internal static bool Pending()
		{
			if (s_QueuedLevel != null || s_DestroyQueue.Count > 0)
				return true;
			foreach (Coroutine c in s_Coroutines)
				if (!c.m_Done)
					return true;
			foreach (MonoBehaviour b in s_Behaviours)
			{
				if (!b.m_Live || b.m_Destroyed)
					continue;
				if (!b.m_Started)
					return true;
				IHostPending p = b as IHostPending;
				if (p != null && p.HostPending)
					return true;
			}
			return false;
		}

		// ---- scenes

		/// <summary>Application.LoadLevel: at the end of the current frame, or at once outside a frame.</summary>
		internal static void LoadLevel(object level)
		{
			if (s_InFrame)
				s_QueuedLevel = level;
			else
				LoadScene(level);
		}

		/// <summary>
		/// Destroys the scene objects not kept with DontDestroyOnLoad, sets loadedLevel, runs the
		/// scene's build with Awake/OnEnable held back, then wakes every active object.
		/// </summary>
		internal static void LoadScene(object level)
		{
			int index = level is int ? (int)level : s_SceneNames.IndexOf(level as string);
			if (index < 0 || index >= s_SceneNames.Count)
			{
				Error("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					DestroyNow(go);
			Application.s_LoadedLevel = index;
			Application.s_LoadedLevelName = s_SceneNames[index];
			bool outer = s_BuildingScene;
			s_BuildingScene = true;
			try
			{
				s_SceneBuilds[index]();
			}
			catch (Exception e)
			{
				Exception(e);
			}
			finally
			{
				s_BuildingScene = outer;
			}
			if (!outer)
				foreach (GameObject go in s_Objects.ToArray())
					if ((object)go.transform.m_Parent == null)
						WakeTree(go);
		}

		internal static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_SceneNames.Clear();
			s_SceneBuilds.Clear();
			s_Prefabs.Clear();
			s_PendingKeys.Clear();
			s_FrameKeys.Clear();
			s_LastFrameKeys.Clear();
			s_PendingButtons.Clear();
			s_FrameButtons.Clear();
			s_Errors.Clear();
			s_AssetDepth = 0;
			s_BuildingScene = false;
			s_InFrame = false;
			s_Dirty = false;
			s_QueuedLevel = null;
			s_Time = 0;
			s_FrameCount = 0;
			Resources.s_Placeholders.Clear();
			Application.s_LoadedLevel = -1;
			Application.s_LoadedLevelName = "";
			Application.s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			AndroidJavaObject.Calls.Clear();
			PlayerPrefs.Reload();
		}
	}
}
