// Stand-in for Unity's engine (UnityEngine): Instantiate's deep copy, field by field as Unity serializes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the serialization flags are how Unity decides what to copy

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>
		/// Copies original. A game object (or a component's game object) is copied with its children;
		/// the copy is a root named "(Clone)", keeps the local pose of the original (or takes the given
		/// one), joins the scene unless an asset is being built, and its scripts wake once every field
		/// has been copied.
		/// </summary>
		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
				source = ((Component)original).m_GameObject;
			if ((object)source == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> components = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, null, map, components);
			root.name = source.name + "(Clone)";
			if (placed)
			{
				root.transform.m_LocalPosition = position;
				root.transform.m_LocalRotation = rotation;
			}
			foreach (KeyValuePair<Component, Component> pair in components)
			{
				pair.Value.CopyFrom(pair.Key);
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			}
			if (!root.m_IsAsset)
				Engine.WakeTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> components)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.hideFlags = source.hideFlags;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.CopyFrom(source.transform);
			if ((object)parent != null)
			{
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				components.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.m_Children)
				CopyTree(child.m_GameObject, go.transform, map, components);
			return go;
		}

		/// <summary>
		/// The fields Unity serializes, declared by the game's (or a plug-in's) classes: public or
		/// [SerializeField], not static, readonly or [NonSerialized].
		/// </summary>
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						list.Add(f);
			s_Fields[type] = fields = list.ToArray();
			return fields;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType)
				return true;
			return IsUserSerializable(t);
		}

		/// <summary>A [Serializable] class or struct of the game's own (not the runtime's, not a delegate).</summary>
		static bool IsUserSerializable(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && t.Namespace != "UnityEngine";
		}

		static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(type))
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
		}

		/// <summary>References into the copied hierarchy point at the copies; other engine objects are kept; arrays, lists and [Serializable] objects are copied deeply.</summary>
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			Object unityObject = value as Object;
			if ((object)unityObject != null)
			{
				Object copy;
				return map.TryGetValue(unityObject, out copy) ? copy : unityObject;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string)
				return value;
			if (depth >= MaxDepth)
				return null;
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					nl.Add(CopyValue(item, map, depth + 1));
				return nl;
			}
			if (t.IsValueType)
			{
				// value is already a boxed copy; only a game struct's own fields need copying deeply
				if (IsUserSerializable(t))
					CopyFields(value, value, t, map, depth + 1);
				return value;
			}
			if (!IsUserSerializable(t))
				return value;
			object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, o, t, map, depth + 1);
			return o;
		}
	}
}
