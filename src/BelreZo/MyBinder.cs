/*
 * Lets reflection bind and invoke members whose parameters use one set of native structure classes
 * when the caller passes objects of a same-shaped set of classes. CanConvertFrom decides which
 * type pairs count as compatible: assignable types, widening primitive pairs, and seven fixed
 * structure pairs matched by the target's full name. The selection methods use it to pick the
 * first candidate member whose signature fits, and ChangeType builds the converted object.
 * BindToMethod stores a copy of the caller's arguments in a BinderState so that
 * ReorderArgumentArray can restore them after the call.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Globalization;

namespace BelreZo
{
	// This Binder class adds a mechanism to convert between internal and public structures.
	// Without this class, Invoke() can't convert the internal structure tagQACONTAINER to
	// public structure tagQACONTAINER even if they have exactly the same structure, but they says 
	// 'ArgumentException: Object of type 'System.Windows.Forms.UnsafeNativeMethods+tagQACONTAINER' 
	// cannot be converted to type 'System.Windows.Forms.UnsafeNativeMethods+tagQACONTAINER'.'
	public class MyBinder : Binder
	{
		/// <summary>
		/// Carries data from BindToMethod to ReorderArgumentArray through the opaque state
		/// parameter.
		/// </summary>
		private class BinderState
		{
			public BinderState()
			{
			}

			/// <summary>
			/// Copy of the arguments in the caller's original order, taken before any reordering by
			/// name.
			/// </summary>
			public object [] args;
		}

			public MyBinder()
		{
		}

		/// <summary>
		/// Returns the first field in match whose type can accept value, so the order of match
		/// decides ties. A null value fits only reference-type fields; a non-null value fits when
		/// ChangeType yields a non-null result.
		/// </summary>
		public override FieldInfo BindToField(BindingFlags bindingAttr, FieldInfo[] match, 
			object value, CultureInfo culture)
		{
			if (match == null) 
				throw new ArgumentNullException("match"); 

			for (int i = 0; i < match.Length; i++) 
			{
				if (value == null ? !match[i].FieldType.IsValueType : ChangeType(value, match[i].FieldType, culture) != null)
					return match[i]; 
			}
			return null; 
		}

		/// <summary>
		/// Picks the first candidate whose parameter count equals the argument count and whose
		/// every argument converts to its parameter type. It returns null when none fits.
		/// </summary>
		public override MethodBase BindToMethod(BindingFlags bindingAttr, MethodBase[] match, 
			ref object[] args, ParameterModifier[] modifiers, CultureInfo culture, 
			string[] names, out object state) 
		{
			// The copy is taken before names can rearrange args. It serves both as the source for
			// placing named arguments and as what ReorderArgumentArray writes back.
			BinderState bs = new BinderState();
			object[] tmpArgs = new object [args.Length];
			args.CopyTo(tmpArgs, 0);
			bs.args = tmpArgs;
			state = bs;

			if (match == null) 
				throw new ArgumentNullException();

			for (int i = 0; i < match.Length; i++) 
			{
				int preferCnt = 0;
				ParameterInfo[] parameters = match[i].GetParameters(); 
				// Only counts are compared here; optional and params parameters are not
				// considered.
				if (args.Length == parameters.Length)
				{
					for (int k = 0; k < args.Length; k++) 
					{
						// Copy from the given names to the original parameter order.
						if (names != null)
						{
							// Each name must pair with one argument.
							if (names.Length != args.Length)
								throw new ArgumentException("names and args must have the same number of elements."); 
							
							for (int m = 0; m < names.Length; m++)
							{
								// Places the argument whose name matches parameter k into slot k.
								// For example, with parameters (a, b) and names {"b", "a"},
								// args[0] takes saved[1] and args[1] takes saved[0]. The
								// comparison is case-sensitive.
								if (String.Compare(parameters[k].Name, names[m].ToString()) == 0)
									args[k] = bs.args[m];
							}
						}
						// A null argument rejects a value-type parameter. A non-null one is
						// rejected when ChangeType returns null.
						if (args[k] == null ? parameters[k].ParameterType.IsValueType : ChangeType(args[k], parameters[k].ParameterType, culture) == null)
							break; 
						preferCnt++;
					}
					// preferCnt reaches the argument count only if no argument caused a break.
					if (preferCnt == args.Length) 
						return match[i]; 
				}
			}
			return null; 
		}

		/// <summary>
		/// Reflection calls this when an argument's type differs from the parameter type. It
		/// returns the converted object, or null when no rule applies. BindToField and BindToMethod
		/// read null as "does not fit".
		/// </summary>
		public override object ChangeType(object value, Type myChangeType, CultureInfo culture)
		{
			// Rejects any pair that CanConvertFrom does not allow, so both methods must keep the
			// same set of pairs.
			if (CanConvertFrom(value.GetType(), myChangeType) == false)
				return null; 

			// Already compatible, so the same object is returned unchanged.
			if (myChangeType.IsInstanceOfType(value))
				return value;

			// Reached only for widening pairs allowed above. For example, int 5 becomes long 5.
			if (value.GetType().IsPrimitive && myChangeType.IsPrimitive)
				return Convert.ChangeType(value, myChangeType);

			// Each branch below requires the value's exact type and a target whose full name
			// matches. It creates the target by reflection and copies fields one by one by name.
			if (value.GetType().IsClass && myChangeType.IsClass)
			{
				if (value.GetType() == typeof(NativeMethods.COMRECT))
				{
					if (myChangeType.FullName == "System.Windows.Forms.NativeMethods+COMRECT")
					{
						NativeMethods.COMRECT comRect = value as NativeMethods.COMRECT;
						// This is the only pair whose target is built through a four-argument
						// constructor (left, top, right, bottom) instead of field assignment.
						object target = Activator.CreateInstance(myChangeType, new object [] { 
							comRect.left, comRect.top, comRect.right, comRect.bottom });
						if (target != null) 
							return target; 
					}
				}
				else if (value.GetType() == typeof(UnsafeNativeMethods.tagQACONTAINER))
				{
					if (myChangeType.FullName == "System.Windows.Forms.UnsafeNativeMethods+tagQACONTAINER")
					{
						UnsafeNativeMethods.tagQACONTAINER qaContainer = value as UnsafeNativeMethods.tagQACONTAINER;
						// The remaining structure targets need a parameterless constructor.
						object target = Activator.CreateInstance(myChangeType, new object [] {});
						if (target != null)
						{
							// Each GetField lookup needs a public instance field with exactly this
							// name on the target type.
							target.GetType().GetField("cbSize").SetValue(target, qaContainer.cbSize); 
							target.GetType().GetField("pClientSite").SetValue(target, qaContainer.pClientSite); 
							target.GetType().GetField("pAdviseSink").SetValue(target, qaContainer.pAdviseSink);
							target.GetType().GetField("pPropertyNotifySink").SetValue(target, qaContainer.pPropertyNotifySink); 
							target.GetType().GetField("pUnkEventSink").SetValue(target, qaContainer.pUnkEventSink); 
							target.GetType().GetField("dwAmbientFlags").SetValue(target, qaContainer.dwAmbientFlags); 
							target.GetType().GetField("colorFore").SetValue(target, qaContainer.colorFore); 
							target.GetType().GetField("colorBack").SetValue(target, qaContainer.colorBack); 
							target.GetType().GetField("pFont").SetValue(target, qaContainer.pFont); 
							target.GetType().GetField("pUndoMgr").SetValue(target, qaContainer.pUndoMgr); 
							target.GetType().GetField("dwAppearance").SetValue(target, qaContainer.dwAppearance); 
							target.GetType().GetField("lcid").SetValue(target, qaContainer.lcid); 
							target.GetType().GetField("hpal").SetValue(target, qaContainer.hpal); 
							target.GetType().GetField("pBindHost").SetValue(target, qaContainer.pBindHost);
							return target; 
						}
					}
				}
				else if (value.GetType() == typeof(UnsafeNativeMethods.tagQACONTROL))
				{
					if (myChangeType.FullName == "System.Windows.Forms.UnsafeNativeMethods+tagQACONTROL")
					{
						UnsafeNativeMethods.tagQACONTROL qaControl = value as UnsafeNativeMethods.tagQACONTROL;
						object target = Activator.CreateInstance(myChangeType, new object [] {});
						if (target != null)
						{
							target.GetType().GetField("cbSize").SetValue(target, qaControl.cbSize);
							target.GetType().GetField("dwMiscStatus").SetValue(target, qaControl.dwMiscStatus);
							target.GetType().GetField("dwViewStatus").SetValue(target, qaControl.dwViewStatus);
							target.GetType().GetField("dwEventCookie").SetValue(target, qaControl.dwEventCookie);
							target.GetType().GetField("dwPropNotifyCookie").SetValue(target, qaControl.dwPropNotifyCookie);
							target.GetType().GetField("dwPointerActivationPolicy").SetValue(target, qaControl.dwPointerActivationPolicy);
							return target;
						}
					}
				}
				else if (value.GetType() == typeof(NativeMethods.tagSIZEL))
				{
					if (myChangeType.FullName == "System.Windows.Forms.NativeMethods+tagSIZEL")
					{
						NativeMethods.tagSIZEL sizel = value as NativeMethods.tagSIZEL;
						object target = Activator.CreateInstance(myChangeType, new object [] {});
						if (target != null)
						{
							target.GetType().GetField("cx").SetValue(target, sizel.cx); 
							target.GetType().GetField("cy").SetValue(target, sizel.cy); 
							return target;
						}
					}
				}
				else if (value.GetType() == typeof(NativeMethods.tagCONTROLINFO))
				{
					if (myChangeType.FullName == "System.Windows.Forms.NativeMethods+tagCONTROLINFO")
					{
						NativeMethods.tagCONTROLINFO ci = value as NativeMethods.tagCONTROLINFO;
						object target = Activator.CreateInstance(myChangeType, new object [] {});
						if (target != null)
						{
							target.GetType().GetField("cb").SetValue(target, ci.cb);
							target.GetType().GetField("hAccel").SetValue(target, ci.hAccel);
							target.GetType().GetField("cAccel").SetValue(target, ci.cAccel);
							target.GetType().GetField("dwFlags").SetValue(target, ci.dwFlags);
							return target;
						}
					}
				}
				else if (value.GetType() == typeof(NativeMethods.tagLOGPALETTE))
				{
					if (myChangeType.FullName == "System.Windows.Forms.NativeMethods+tagLOGPALETTE")
					{
						NativeMethods.tagLOGPALETTE logPalette = value as NativeMethods.tagLOGPALETTE;
						object target = Activator.CreateInstance(myChangeType, new object [] {});
						if (target != null)
						{
							// Only the two header fields are copied; nothing else on the object is
							// carried over.
							target.GetType().GetField("palVersion").SetValue(target, logPalette.palVersion);
							target.GetType().GetField("palNumEntries").SetValue(target, logPalette.palNumEntries); 
							return target;
						}
					}
				}
				else if (value.GetType() == typeof(NativeMethods.tagDVTARGETDEVICE))
				{
					if (myChangeType.FullName == "System.Windows.Forms.NativeMethods+tagDVTARGETDEVICE")
					{
						NativeMethods.tagDVTARGETDEVICE dtd = value as NativeMethods.tagDVTARGETDEVICE;
						object target = Activator.CreateInstance(myChangeType, new object [] {});
						if (target != null)
						{
							target.GetType().GetField("tdSize").SetValue(target, dtd.tdSize); 
							target.GetType().GetField("tdDriverNameOffset").SetValue(target, dtd.tdDriverNameOffset);
							target.GetType().GetField("tdDeviceNameOffset").SetValue(target, dtd.tdDeviceNameOffset);
							target.GetType().GetField("tdPortNameOffset").SetValue(target, dtd.tdPortNameOffset);
							target.GetType().GetField("tdExtDevmodeOffset").SetValue(target, dtd.tdExtDevmodeOffset);
							return target; 
						}
					}
				}
			}

			// Reached for types outside the listed pairs, or when creating the target returned
			// null.
			return null; // couldn't convert
		}

		/// <summary>
		/// Called after the invoke; it writes the saved original-order arguments back into the
		/// caller's array.
		/// </summary>
		public override void ReorderArgumentArray(ref object[] args, object state) 
		{
			((BinderState) state).args.CopyTo(args, 0);
		}

		/// <summary>
		/// Matches on types alone: the first candidate with equal parameter count and every type
		/// convertible wins. No closer match is preferred, so the order of match decides.
		/// </summary>
		public override MethodBase SelectMethod(BindingFlags bindingAttr, MethodBase[] match,
			Type[] types, ParameterModifier[] modifiers)
		{
			if (match == null)
				throw new ArgumentNullException("match");

			for (int i = 0; i < match.Length; i++)
			{
				int preferCnt = 0; 
				ParameterInfo[] parameters = match[i].GetParameters(); 
				// Candidates with a different number of parameters are skipped without further
				// checks.
				if (types.Length == parameters.Length)
				{
					for (int k = 0; k < types.Length; k++)
					{
						if (CanConvertFrom(types[k], parameters[k].ParameterType) == false)
							break; 

						preferCnt++; 
					}
					if (preferCnt == types.Length)
						return match[i]; 
				}
			}
			return null; 
		}
    
		/// <summary>
		/// Works like SelectMethod on index parameters. It also requires the property type to be
		/// compatible with returnType when one is given.
		/// </summary>
		public override PropertyInfo SelectProperty(BindingFlags bindingAttr, PropertyInfo[] match,
			Type returnType, Type[] indexes, ParameterModifier[] modifiers) 
		{
			if (match == null)
				throw new ArgumentNullException("match");

			for (int i = 0; i < match.Length; i++)
			{
				int preferCnt = 0;
				ParameterInfo[] parameters = match[i].GetIndexParameters();
				if (indexes.Length == parameters.Length)
				{
					for (int k = 0; k < indexes.Length; k++) 
					{ 
						if (CanConvertFrom(indexes[k], parameters[k].ParameterType) == false)
							break; 
						
						preferCnt++; 
					}
					if (preferCnt == indexes.Length)
					{
						// A null returnType accepts any property type.
						if (returnType == null || CanConvertFrom(returnType, match[i].PropertyType))
							return match[i]; 
					}
				}
			}
			return null; 
		}

		/// <summary>
		/// Tells whether a value of type1 may be passed where type2 is expected. ChangeType and the
		/// selection methods all rely on this rule.
		/// </summary>
		private bool CanConvertFrom(Type type1, Type type2)
		{
			// Covers identical types, subclasses and implemented interfaces.
			if (type2.IsAssignableFrom(type1))
				return true;

			if (type1.IsPrimitive && type2.IsPrimitive)
			{
				TypeCode typeCode1 = Type.GetTypeCode(type1);
				TypeCode typeCode2 = Type.GetTypeCode(type2);
				// Two primitives with the same TypeCode always fit.
				if (typeCode1 == typeCode2)
					return true;

				// Only widening conversions are allowed. For example, Byte to Int32 is true but
				// Int32 to Int16 falls through to false. Char widens to UInt16 and larger types
				// but not to Int16. Double widens to nothing.
				switch (typeCode1)
				{
				case TypeCode.Char:
					switch (typeCode2)
					{
					case TypeCode.UInt16:
					case TypeCode.UInt32:
					case TypeCode.Int32:
					case TypeCode.UInt64:
					case TypeCode.Int64:
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.Byte:
					switch (typeCode2)
					{
					case TypeCode.Char:
					case TypeCode.UInt16:
					case TypeCode.Int16:
					case TypeCode.UInt32:
					case TypeCode.Int32:
					case TypeCode.UInt64:
					case TypeCode.Int64:
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.SByte:
					switch (typeCode2)
					{
					case TypeCode.Int16:
					case TypeCode.Int32:
					case TypeCode.Int64:
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.UInt16:
					switch (typeCode2)
					{
					case TypeCode.UInt32:
					case TypeCode.Int32:
					case TypeCode.UInt64:
					case TypeCode.Int64:
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.Int16:
					switch (typeCode2)
					{
					case TypeCode.Int32:
					case TypeCode.Int64:
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.UInt32:
					switch (typeCode2)
					{
					case TypeCode.UInt64:
					case TypeCode.Int64:
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.Int32:
					switch (typeCode2)
					{
					case TypeCode.Int64:
					case TypeCode.Single:	
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.UInt64:
					switch (typeCode2)
					{
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.Int64:
					switch (typeCode2)
					{
					case TypeCode.Single:
					case TypeCode.Double:
						return true;
					}
					break;
				case TypeCode.Single:
					switch (typeCode2)
					{
					case TypeCode.Double:
						return true;
					}
					break;
				}
			}
			else if (type1.IsClass && type2.IsClass)
			{
				if (type1 == typeof(NativeMethods.COMRECT))
				{
					if (type2.FullName == "System.Windows.Forms.NativeMethods+COMRECT")
						return true; 
				}
				else if (type1 == typeof(UnsafeNativeMethods.tagQACONTAINER))
				{
					if (type2.FullName == "System.Windows.Forms.UnsafeNativeMethods+tagQACONTAINER")
						return true; 
				}
				else if (type1 == typeof(UnsafeNativeMethods.tagQACONTROL))
				{
					if (type2.FullName == "System.Windows.Forms.UnsafeNativeMethods+tagQACONTROL")
						return true; 
				}
				else if (type1 == typeof(NativeMethods.tagSIZEL))
				{
					if (type2.FullName == "System.Windows.Forms.NativeMethods+tagSIZEL")
						return true; 
				}
				else if (type1 == typeof(NativeMethods.tagCONTROLINFO))
				{
					if (type2.FullName == "System.Windows.Forms.NativeMethods+tagCONTROLINFO")
						return true; 
				}
				else if (type1 == typeof(NativeMethods.tagLOGPALETTE))
				{
					if (type2.FullName == "System.Windows.Forms.NativeMethods+tagLOGPALETTE")
						return true; 
				}
				else if (type1 == typeof(NativeMethods.tagDVTARGETDEVICE))
				{
					if (type2.FullName == "System.Windows.Forms.NativeMethods+tagDVTARGETDEVICE")
						return true; 
				}
			}
			// Any other pair, including non-primitive value types that are not assignable, is
			// rejected.
			return false; 
		}
	}
}
