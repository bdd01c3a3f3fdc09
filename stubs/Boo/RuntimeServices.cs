// Stands in for the Boo runtime's Boo.Lang.Runtime.RuntimeServices: late-bound member access by
// reflection, Boo's coercions, equality, truth and numeric operators as the decompiled UnityScript calls them.
using System;
using System.Globalization;
using System.Numerics;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		// A method of the target's type (or a static one when the target is a Type), most-derived first,
		// the best match by argument types winning, arguments coerced as Boo does.
		public static object Invoke(object target, string name, object[] args)
		{
			if (target == null) throw new NullReferenceException("Cannot call '" + name + "' on null");
			Type type = target as Type;
			bool isStatic = type != null;
			if (!isStatic) type = target.GetType();
			MethodInfo m = FindMethod(type, name, args, isStatic, out object[] callArgs);
			if (m == null && isStatic) { isStatic = false; m = FindMethod(target.GetType(), name, args, false, out callArgs); }
			if (m == null) throw new MissingMethodException(type.FullName, name);
			return Call(m, isStatic ? null : target, callArgs);
		}

		public static object GetProperty(object target, string name)
		{
			MemberInfo m = FindMember(target, name, out object instance);
			if (m is PropertyInfo p) return Call(p.GetGetMethod(true), instance, new object[0]);
			return ((FieldInfo)m).GetValue(instance);
		}

		public static object SetProperty(object target, string name, object value)
		{
			MemberInfo m = FindMember(target, name, out object instance);
			if (m is PropertyInfo p) Call(p.GetSetMethod(true), instance, new[] { Coerce(value, p.PropertyType) });
			else ((FieldInfo)m).SetValue(instance, Coerce(value, ((FieldInfo)m).FieldType));
			return value;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is ICoercible c) return c.Coerce(toType);
			Type target = Nullable.GetUnderlyingType(toType) ?? toType;
			if (IsNumeric(value.GetType()) && IsNumeric(target))
			{
				if (target.IsEnum) return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), Inv));
				return Convert.ChangeType(value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), Inv) : value, target, Inv);
			}
			MethodInfo op = FindImplicit(value.GetType(), toType);
			return op != null ? Call(op, null, new[] { value }) : value;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null)
			{
				object other = lhs ?? rhs;
				MethodInfo eq = FindOperator("op_Equality", other.GetType(), new object[] { other, null }, out object[] a);
				return eq != null ? (bool)Call(eq, null, a) : other.Equals(null);
			}
			if (IsNumeric(lhs.GetType()) && IsNumeric(rhs.GetType())) return (bool)Arithmetic("op_Equality", lhs, rhs);
			if (lhs is Array la && rhs is Array ra) return op_Equality(la, ra);
			MethodInfo m = FindOperator("op_Equality", lhs.GetType(), new[] { lhs, rhs }, out object[] args)
				?? FindOperator("op_Equality", rhs.GetType(), new[] { lhs, rhs }, out args);
			return m != null ? (bool)Call(m, null, args) : lhs.Equals(rhs);
		}

		public static bool op_Equality(Array lhs, Array rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null || lhs.Length != rhs.Length) return false;
			for (int i = 0; i < lhs.Length; i++)
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
			return true;
		}

		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
		public static string op_Addition(object lhs, string rhs) { return lhs + rhs; }

		// Numbers of mixed types are promoted to the wider type; a string added to anything concatenates;
		// anything else goes to the operands' own op_* methods (e.g. Vector3 * float).
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (lhs != null && rhs != null && IsNumeric(lhs.GetType()) && IsNumeric(rhs.GetType()))
			{
				object r = Arithmetic(operatorName, lhs, rhs);
				if (r != null) return r;
			}
			if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return string.Concat(lhs, rhs);
			if (operatorName == "op_Equality") return EqualityOperator(lhs, rhs);
			if (operatorName == "op_Inequality") return !EqualityOperator(lhs, rhs);
			object[] operands = { lhs, rhs };
			MethodInfo m = null;
			object[] args = null;
			if (lhs != null) m = FindOperator(operatorName, lhs.GetType(), operands, out args);
			if (m == null && rhs != null) m = FindOperator(operatorName, rhs.GetType(), operands, out args);
			if (m == null)
				throw new MissingMethodException("Operator '" + operatorName + "' is not defined for " + TypeName(lhs) + " and " + TypeName(rhs));
			return Call(m, null, args);
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (value is string s) return s.Length != 0;
			if (IsNumeric(value.GetType())) return Convert.ToDouble(value, Inv) != 0;
			MethodInfo op = FindImplicit(value.GetType(), typeof(bool));
			return op == null || (bool)Call(op, null, new[] { value });
		}

		public static bool UnboxBoolean(object value) { return Convert.ToBoolean(value, Inv); }
		public static int UnboxInt32(object value) { return Convert.ToInt32(value, Inv); }
		public static float UnboxSingle(object value) { return Convert.ToSingle(value, Inv); }

		static string TypeName(object o) { return o == null ? "null" : o.GetType().FullName; }

		static bool IsNumeric(Type t)
		{
			TypeCode c = Type.GetTypeCode(t);
			return c >= TypeCode.SByte && c <= TypeCode.Decimal;
		}

		static object Arithmetic(string op, object l, object r)
		{
			TypeCode a = Type.GetTypeCode(l.GetType()), b = Type.GetTypeCode(r.GetType());
			TypeCode tc;
			if (a == TypeCode.Decimal || b == TypeCode.Decimal) tc = TypeCode.Decimal;
			else if (a == TypeCode.Double || b == TypeCode.Double) tc = TypeCode.Double;
			else if (a == TypeCode.Single || b == TypeCode.Single) tc = TypeCode.Single;
			else if (a == TypeCode.UInt64 || b == TypeCode.UInt64) tc = IsSigned(a) || IsSigned(b) ? TypeCode.Int64 : TypeCode.UInt64;
			else if (a == TypeCode.Int64 || b == TypeCode.Int64) tc = TypeCode.Int64;
			else if (a == TypeCode.UInt32 || b == TypeCode.UInt32) tc = IsSigned(a) || IsSigned(b) ? TypeCode.Int64 : TypeCode.UInt32;
			else tc = TypeCode.Int32;
			switch (tc)
			{
				case TypeCode.Decimal: return Calc(op, Convert.ToDecimal(l, Inv), Convert.ToDecimal(r, Inv));
				case TypeCode.Double: return Calc(op, Convert.ToDouble(l, Inv), Convert.ToDouble(r, Inv));
				case TypeCode.Single: return Calc(op, Convert.ToSingle(l, Inv), Convert.ToSingle(r, Inv));
				case TypeCode.UInt64: return Calc(op, Convert.ToUInt64(l, Inv), Convert.ToUInt64(r, Inv));
				case TypeCode.Int64: return Calc(op, Convert.ToInt64(l, Inv), Convert.ToInt64(r, Inv));
				case TypeCode.UInt32: return Calc(op, Convert.ToUInt32(l, Inv), Convert.ToUInt32(r, Inv));
				default: return Calc(op, Convert.ToInt32(l, Inv), Convert.ToInt32(r, Inv));
			}
		}

		static bool IsSigned(TypeCode c) { return c == TypeCode.SByte || c == TypeCode.Int16 || c == TypeCode.Int32 || c == TypeCode.Int64; }

		static object Calc<T>(string op, T a, T b) where T : INumber<T>
		{
			switch (op)
			{
				case "op_Addition": return a + b;
				case "op_Subtraction": return a - b;
				case "op_Multiply": return a * b;
				case "op_Division": return a / b;
				case "op_Modulus": return a % b;
				case "op_LessThan": return a < b;
				case "op_GreaterThan": return a > b;
				case "op_LessThanOrEqual": return a <= b;
				case "op_GreaterThanOrEqual": return a >= b;
				case "op_Equality": return a == b;
				case "op_Inequality": return a != b;
				default: return null;
			}
		}

		static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		static MethodInfo FindMethod(Type type, string name, object[] args, bool isStatic, out object[] callArgs)
		{
			MethodInfo best = null;
			int bestScore = -1;
			callArgs = null;
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsStatic != isStatic || m.IsGenericMethodDefinition) continue;
					int score = Score(m.GetParameters(), args, out object[] converted);
					if (score > bestScore) { best = m; bestScore = score; callArgs = converted; }
				}
			return best;
		}

		static MethodInfo FindOperator(string name, Type type, object[] args, out object[] callArgs)
		{
			MethodInfo best = null;
			int bestScore = -1;
			callArgs = null;
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if (m.Name != name || m.GetParameters().Length != args.Length) continue;
				int score = Score(m.GetParameters(), args, out object[] converted);
				if (score > bestScore) { best = m; bestScore = score; callArgs = converted; }
			}
			return best;
		}

		static MethodInfo FindImplicit(Type from, Type to)
		{
			foreach (Type t in new[] { from, to })
				for (Type d = t; d != null; d = d.BaseType)
					foreach (MethodInfo m in d.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
						if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
							return m;
			return null;
		}

		// Sum of per-argument scores (3 exact, 2 assignable or null, 1 numeric or implicit conversion), -1 if not callable.
		static int Score(ParameterInfo[] ps, object[] args, out object[] converted)
		{
			converted = null;
			int n = ps.Length;
			bool packs = n > 0 && ps[n - 1].IsDefined(typeof(ParamArrayAttribute), false)
				&& !(args.Length == n && (args[n - 1] == null || ps[n - 1].ParameterType.IsInstanceOfType(args[n - 1])));
			if (packs ? args.Length < n - 1 : args.Length != n) return -1;
			object[] result = new object[n];
			int total = 0;
			for (int i = 0; i < args.Length; i++)
			{
				bool rest = packs && i >= n - 1;
				Type p = rest ? ps[n - 1].ParameterType.GetElementType() : ps[i].ParameterType;
				if (p.IsByRef) p = p.GetElementType();
				int s = ArgScore(args[i], p);
				if (s < 0) return -1;
				total += s;
				if (!rest) result[i] = Coerce(args[i], p);
			}
			if (packs)
			{
				Type e = ps[n - 1].ParameterType.GetElementType();
				Array rest = Array.CreateInstance(e, args.Length - n + 1);
				for (int i = 0; i < rest.Length; i++) rest.SetValue(Coerce(args[n - 1 + i], e), i);
				result[n - 1] = rest;
			}
			converted = result;
			return total;
		}

		static int ArgScore(object arg, Type p)
		{
			if (arg == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null ? 2 : -1;
			Type a = arg.GetType();
			if (a == p) return 3;
			if (p.IsInstanceOfType(arg)) return 2;
			if (IsNumeric(a) && IsNumeric(Nullable.GetUnderlyingType(p) ?? p)) return 1;
			if (arg is ICoercible) return 1;
			return FindImplicit(a, p) != null ? 1 : -1;
		}

		static MemberInfo FindMember(object target, string name, out object instance)
		{
			if (target == null) throw new NullReferenceException("Cannot access '" + name + "' on null");
			Type type = target as Type;
			instance = null;
			MemberInfo m = type != null ? Search(type, name, true) : null;
			if (m == null)
			{
				type = target.GetType();
				instance = target;
				m = Search(type, name, false);
			}
			if (m == null) throw new MissingMemberException(target is Type ? ((Type)target).FullName : type.FullName, name);
			return m;
		}

		static MemberInfo Search(Type type, string name, bool isStatic)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (PropertyInfo p in t.GetProperties(Declared))
					if (p.Name == name && p.GetIndexParameters().Length == 0 && (p.GetGetMethod(true) ?? p.GetSetMethod(true)).IsStatic == isStatic)
						return p;
				FieldInfo f = t.GetField(name, Declared);
				if (f != null && f.IsStatic == isStatic) return f;
			}
			return null;
		}
	}
}
