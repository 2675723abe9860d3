/*
 * Holds an ordered list of SPParameter objects, built through Add overloads that construct them
 * from name, type, value, direction and optional size, and read back by position, by name, or
 * through a typed enumerator.
 */
#region Using...
using System;
using System.Collections;
using System.Data;
#endregion
namespace LORLEDOR.Db.Collections
{
	public class SPParameters : CollectionBase, IEnumerable
	{
		#region Methods de Add
		public void Add(string Name,ParameterType Type,object Value,ParameterDirection Direction,int Size)
		{
			List.Add(new SPParameter(Name, Type, Value, Direction, Size));
		}	
		public void Add(string Name,ParameterType Type,object Value,ParameterDirection Direction)
		{
			List.Add(new SPParameter(Name, Type, Value, Direction));
		}	
		public void Add(SPParameter par)
		{
			List.Add(par);
		}	
		#endregion
		
		#region Methods de Enumerator
		/// <summary>
		/// Non-generic callers get the same SPParametersEnumerator, cast to IEnumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return (IEnumerator)GetEnumerator();
		}	
		public SPParametersEnumerator GetEnumerator()
		{
			return new SPParametersEnumerator(this);
		}		
		#endregion
		
		#region Props
		public SPParameter this[int nIndex] 
		{
			get
			{
				return (SPParameter) (List[nIndex]);
			}
		}	
		public SPParameter this[string Name]
		{
			get
			{
				int i=-1;
				// The loop never breaks, so when names repeat the last match wins, and no match
				// returns null.
				for(int x=0;x<List.Count;x++)
				{
					if(this[x].Name==Name)
					{
						i=x;	
					}
				}
				if(i!=-1)
				{				
					return (SPParameter)(List[i]);
				}
				return null;
			}
		}	
		#endregion
	}
}
