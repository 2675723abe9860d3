/*
 * Holds purge settings (interval, maximum entry age, start type and a list of per-type elements)
 * and brings the element list in line with a fixed set of supported element types.
 * UpdateSupportedPurgeElements drops entries of unsupported types, then appends a new entry for
 * each supported type still missing.
 */
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service;

public partial class PurgeConfiguration : SettingsBase
{
	private int _interval;

	private int _maxEntryAge;

	private List<PurgeElement> _elements;

	private PurgeStartTypes _startType;

	/// <summary>
	/// Shared by all instances; a type added here gets a new entry on the next call to
	/// UpdateSupportedPurgeElements.
	/// </summary>
	private static List<PurgeElementTypes> _supportedPurgeElementTypes = new List<PurgeElementTypes>
	{
		PurgeElementTypes.ADAT_TestData,
		PurgeElementTypes.ClipLog,
		PurgeElementTypes.ClipsToTest,
		PurgeElementTypes.Variants
	};

	[Setting(60, false, null, null, false)]
	public int Interval
	{
		get
		{
			return _interval;
		}
		set
		{
			_interval = value;
		}
	}

	[Setting(100, false, null, null, false)]
	public int MaxEntryAge
	{
		get
		{
			return _maxEntryAge;
		}
		set
		{
			_maxEntryAge = value;
		}
	}

	[Setting]
	public List<PurgeElement> Elements
	{
		get
		{
			return _elements;
		}
		set
		{
			_elements = value;
		}
	}

	[Setting(4, false, null, null, false)]
	public PurgeStartTypes StartType
	{
		get
		{
			return _startType;
		}
		set
		{
			_startType = value;
		}
	}

	public void UpdateSupportedPurgeElements()
	{
		// A null list becomes empty, so all four supported types are then added.
		if (Elements == null)
		{
			Elements = new List<PurgeElement>();
		}
		Elements.RemoveAll((PurgeElement e) => !_supportedPurgeElementTypes.Contains(e.Type));
		foreach (PurgeElementTypes supportedType in _supportedPurgeElementTypes)
		{
			// Existing entries keep their settings, and duplicate entries of a supported type are
			// left in place.
			if (!Elements.Any((PurgeElement e) => e.Type == supportedType))
			{
				// The second argument is true only for ADAT_TestData and ClipLog.
				Elements.Add(new PurgeElement(supportedType, supportedType == PurgeElementTypes.ADAT_TestData || supportedType == PurgeElementTypes.ClipLog));
			}
		}
	}
}
