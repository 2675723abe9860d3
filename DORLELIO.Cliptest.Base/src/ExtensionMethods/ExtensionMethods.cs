/*
 * Adds extension methods that turn a DataContainer into an XElement and back through Helper's
 * serializer, and that split a list into consecutive fixed-size sub-lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;

namespace ExtensionMethods;

public static class ExtensionMethods
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static DataContainer ToDataContainer(this XElement xElement)
	{
		return Helper.Deserialize<DataContainer>(xElement);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static XElement ToXElement(this DataContainer container)
	{
		return Helper.Serialize(container, false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
	{
		// Each item's index divided by chunkSize picks its group, so five items with size 2 give
		// groups 0,0,1,1,2 and lists of 2, 2 and 1.
		return (from x in source.Select((T item, int index) => new { Index = index, Value = item }).GroupBy(item => item.Index / chunkSize)
			select x.Select(v => v.Value).ToList()).ToList();
	}
}
