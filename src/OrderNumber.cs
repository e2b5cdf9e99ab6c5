/*
 * Builds an order-number string from per-field option lists and one selected index per field, and
 * maps a typed code back to those indices. SetIdentityStrings fills the lists and the index
 * properties pick one entry from each. Get then joins the picked entries in a fixed order: IED
 * type, software revision, functional level, hardware number, auxiliary voltage, sensor support
 * and display support. GetComboSelectFromString reads the same layout without the IED prefix, so
 * the two must stay in step. The lists must be filled before Get or any Get* accessor runs,
 * because every index starts at 0 and reading an empty list throws.
 */
using System;
using System.Collections;

namespace ObjectTypeWizard {
	/// <summary>
	/// Description of the Class OrderNumber.
	/// </summary>
	public class OrderNumber
	{
		private String orderNumber;
		
		// identity
		private int softwareRevision;
		private int functionalityLevel;
		private int hardwareNumber;
		private int auxilaryVoltageRange;
		private int sensorSupport;
		private int displaySupport;
		private int iedType;
		
		// ranges
		private ArrayList asHWNumbers = new ArrayList();
		/// <summary>
		/// Like asHWNumbers above, each list holds one field's selectable entries, and the matching
		/// int field holds the position of the chosen entry.
		/// </summary>
		private ArrayList asSWRevisions = new ArrayList();
		private ArrayList asAuxiliarVoltageRanges = new ArrayList();
		private ArrayList asFunctionalLevelFuns = new ArrayList();
		private ArrayList asIEDTypes = new ArrayList();
		private ArrayList asDisplaysSupports = new ArrayList();
		private ArrayList asSensorSupports = new ArrayList();
		private ArrayList asDisplayLanguage = new ArrayList();

		/// <summary>
		/// Names the fields that CheckFieldValidity accepts; DisplayLanguage has no case there, so
		/// it always passes.
		/// </summary>
		public enum FieldType
		{
			IED=0,
			SWRevision=1,
			FunctionalLvl=2,
                        HWnumber = 3,
                        AuxiliarVoltage = 4,
                        DisplaySupport = 5,
                        SensorSupport = 6,
                        DisplayLanguage = 7
		}

		public OrderNumber()
		{
			orderNumber = "";
			softwareRevision = 0;
			functionalityLevel = 0;
			hardwareNumber = 0;
			auxilaryVoltageRange = 0;
			sensorSupport = 0;
			displaySupport = 0;
			iedType = 0;
		}
		
		/// <summary>
		/// Rebuilds the string from the current indices on every call and stores it in orderNumber;
		/// an index past the end of its list makes the ArrayList indexer throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public String Get()
		{
			orderNumber = parse();
			return orderNumber;
		}

		/// <summary>
		/// Fills comboSelect with one list position per field, or -1 where the typed text is too
		/// short or matches no entry. Character 0 is the software revision, 1 the functional level,
		/// 2-4 the hardware number, 5 the auxiliary voltage, 6 the sensor support and 7 the display
		/// support. For "2B0455Y" (length 7) the loops compare "2", "B", "045", "5" and "Y", and
		/// slot 5 stays -1. If several entries match, the last one wins because the loops never
		/// break.
		/// </summary>
		public void GetComboSelectFromString(string typedString, out int[] comboSelect)
		{
			comboSelect = new int[6];

			for( int j=0; j<comboSelect.Length; j++ )
				comboSelect[j] = -1;

			if( typedString.Length >= 1 )
			{
                // SoftareRevision
                for (int i = 0; i < asSWRevisions.Count; i++)
                {
                    if (typedString.Substring(0, 1) == (asSWRevisions[i]).ToString())
                    {
                        comboSelect[0] = i;
                    }
                }
			}

			if( typedString.Length >= 2 )
			{
                // Functional level
                for (int i = 0; i < asFunctionalLevelFuns.Count; i++)
                {
                    if (typedString.Substring(1, 1) == (asFunctionalLevelFuns[i]).ToString())
                    {
                        comboSelect[1] = i;
                    }
                }
            }

			// The hardware number spans three characters, so text of length 3 or 4 leaves slot 2
			// at -1, and only entries exactly three characters long can match.
			if( typedString.Length >= 5 )
			{
                // HWNumber
                for (int i = 0; i < asHWNumbers.Count; i++)
                {
                    if (typedString.Substring(2, 3) == (asHWNumbers[i]).ToString())
                    {
                        comboSelect[2] = i;
                    }

                }
            }

			if( typedString.Length >= 6 )
			{
                // AuxiliarVoltageRange
                for (int i = 0; i < asAuxiliarVoltageRanges.Count; i++)
                {
                    if (typedString.Substring(5, 1) == (asAuxiliarVoltageRanges[i]).ToString())
                    {
                        comboSelect[3] = i;
                    }
                }
            }

			if( typedString.Length >= 7 )
			{
                // SensorSupport
                for (int i = 0; i < asSensorSupports.Count; i++)
                {
                    if (typedString.Substring(6, 1) == (asSensorSupports[i]).ToString())
                    {
                        comboSelect[4] = i;
                    }
                }
            }

			if( typedString.Length >= 8 )
			{
				for( int i=0; i<asDisplaysSupports.Count; i++ )
				{
					if(typedString.Substring(7,1) == (asDisplaysSupports[i]).ToString())
					{
						comboSelect[5] = i;
					}
				}
			}			
		}

		private String parse()
		{
			String temp = "";
			// An IED type whose seventh character is "R" is cut to its first six characters, so
			// "ABC123R" becomes "ABC123". Both "ABC123X" and six-character names pass unchanged.
			string sIedType = asIEDTypes[iedType].ToString();
			if (sIedType.Length > 6)
			{
				if (sIedType.Substring(6, 1).Equals("R"))
				{
					sIedType = sIedType.Substring(0, 6);
				}
			}
			temp = temp + sIedType;

			// Adding an object to a string calls its ToString. This order must match the positions
			// that GetComboSelectFromString reads.
			temp = temp + asSWRevisions[softwareRevision];
			temp = temp + asFunctionalLevelFuns[functionalityLevel];
			temp = temp + asHWNumbers[HardwareNumber];
			temp = temp + asAuxiliarVoltageRanges[auxilaryVoltageRange];
			temp = temp + asSensorSupports[sensorSupport];
			temp = temp + asDisplaysSupports[displaySupport];

			return temp;
		}

		/// <summary>
		/// No index setter checks its range, so a bad value only fails later, in Get or a Get*
		/// accessor.
		/// </summary>
		public int SoftwareRevision
		{
			set
			{
				softwareRevision = value;
			}
			get
			{
				return softwareRevision;
			}
		}

		public int FunctionalityLevel
		{
			set
			{
				functionalityLevel = value;
			}
			get
			{
				return functionalityLevel;
			}
		}		
		
		public int HardwareNumber
		{
			set
			{
				hardwareNumber = value;
			}
			get
			{
				return hardwareNumber;
			}
		}
		public int AuxilaryVoltageRange
		{
			set
			{
				auxilaryVoltageRange = value;
			}
			get
			{
				return auxilaryVoltageRange;
			}
		}
		
		public int SensorSupport
		{
			set
			{
				sensorSupport = value;
			}
			get
			{
				return sensorSupport;
			}

		}

		public int DisplaySupport
		{
			set
			{
				displaySupport = value;
			}
			get
			{
				return displaySupport;
			}
		}

		public int IEDType
		{
			set
			{
				iedType = value;
			}
			get
			{
				return iedType;
			}
		}
		
		/// <summary>
		/// The argument order (IED, hardware, software, voltage, functional level, display, sensor)
		/// differs from the assembly order in parse, so callers must match by position. A null
		/// array makes AddRange throw after the lists have been cleared.
		/// </summary>
		public void SetIdentityStrings(String[] _asIEDTypes, 
			String[] _asHWNumbers, 
			String[] _asSWRevisions, 
			String[] _asAuxiliarVoltageRanges, 
			String[] _asFunctionalLevelFuns, 
			String[] _asDisplaysSupports, 
			String[] _asSensorSupports)
		{
			// Clearing first makes a second call replace the entries instead of appending. The
			// selected indices are kept and may then point past the new lists.
			asIEDTypes.Clear();
			asAuxiliarVoltageRanges.Clear();
			asFunctionalLevelFuns.Clear();
			asSWRevisions.Clear();
			asHWNumbers.Clear();
			asDisplaysSupports.Clear();
			asSensorSupports.Clear();

			asIEDTypes.AddRange(_asIEDTypes);
			asAuxiliarVoltageRanges.AddRange(_asAuxiliarVoltageRanges);
			asFunctionalLevelFuns.AddRange(_asFunctionalLevelFuns);
			asSWRevisions.AddRange(_asSWRevisions);
			asHWNumbers.AddRange(_asHWNumbers);
			asDisplaysSupports.AddRange(_asDisplaysSupports);
			asSensorSupports.AddRange(_asSensorSupports);
		}

		public string GetSoftwareRevision()
		{
			return asSWRevisions[softwareRevision].ToString();			
		}

		public string GetFunctionalityLevel()
		{
			return asFunctionalLevelFuns[functionalityLevel].ToString();
		}

		public string GetHWNumber()
		{
			return asHWNumbers[hardwareNumber].ToString();
		}

		public string GetAuxiliarVoltage()
		{
			return asAuxiliarVoltageRanges[auxilaryVoltageRange].ToString();
		}

		public string GetIEDType()
		{
			return asIEDTypes[iedType].ToString();
		}

		public string GetDisplaySupport()
		{
			return asDisplaysSupports[displaySupport].ToString();
		}

		public string GetSensorSupport()
		{
			return asSensorSupports[sensorSupport].ToString();
		}

		/// <summary>
		/// Returns false when text exactly equals an existing entry of the given field, and true
		/// otherwise. A true result therefore means the value is not yet listed; the comparison is
		/// case-sensitive.
		/// </summary>
		public bool CheckFieldValidity(FieldType ftype, string text)
		{
			switch(ftype)
			{
				case FieldType.IED:
					for( int i=0; i< asIEDTypes.Count; i++ )
						if( text == asIEDTypes[i].ToString() )
							return false;
				break;
				
				case FieldType.SWRevision:
					for( int i=0; i< asSWRevisions.Count; i++ )
                        if( text == asSWRevisions[i].ToString() )
							return false;
				break;

				case FieldType.HWnumber:
					for( int i=0; i< asHWNumbers.Count; i++ )
						if( text == asHWNumbers[i].ToString() )
							return false;					
				break;

				case FieldType.AuxiliarVoltage:
					for(int i=0;i<asAuxiliarVoltageRanges.Count;i++)
						if( text == asAuxiliarVoltageRanges[i].ToString() )
							return false;				
				break;

				case FieldType.FunctionalLvl:
					for(int i=0;i<asFunctionalLevelFuns.Count;i++)
						if( text == asFunctionalLevelFuns[i].ToString() )
							return false;				
				break;

				case FieldType.DisplaySupport:
					for(int i=0;i<asDisplaysSupports.Count;i++)
						if( text == asDisplaysSupports[i].ToString() )
						return false;				
				break;

				case FieldType.SensorSupport:
					for(int i=0;i<asSensorSupports.Count;i++)
						if( text == asSensorSupports[i].ToString() )
							return false;				
				break;
			}
			return true;
		}

		/// <summary>
		/// Resets every index to 0 and returns the current entries as new string arrays. The out
		/// parameters hide the fields of the same name, so "this." is needed to reach the lists.
		/// </summary>
		private void GetIdentityStrings(out String[] asIEDTypes,
			out String[] asSWRevisions,
			out String[] asHWNumbers,
			out String[] asAuxiliarVoltageRanges,
			out String[] asFunctionalLevelFuns,
			out String[] asDisplaysSupports,
			out String[] asSensorSupports)
		{
			softwareRevision = 0;
			functionalityLevel = 0;
			hardwareNumber = 0;
			auxilaryVoltageRange = 0;
			sensorSupport = 0;
			displaySupport = 0;
			iedType = 0;
			asIEDTypes = (String[])this.asIEDTypes.ToArray(typeof(String));
			asSWRevisions = (String[])this.asSWRevisions.ToArray(typeof(String));
			asHWNumbers = (String[])this.asHWNumbers.ToArray(typeof(String));
			asAuxiliarVoltageRanges = (String[])this.asAuxiliarVoltageRanges.ToArray(typeof(String));
			asFunctionalLevelFuns = (String[])this.asFunctionalLevelFuns.ToArray(typeof(String));
			asDisplaysSupports = (String[])this.asDisplaysSupports.ToArray(typeof(String));
			asSensorSupports = (String[])this.asSensorSupports.ToArray(typeof(String));
		}

	}
}
