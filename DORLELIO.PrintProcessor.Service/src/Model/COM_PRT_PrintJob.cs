/*
 * Maps one row of the COM_PRT.PrintJob table for LINQ to SQL and reports each edit so a
 * DataContext can track it. Every property setter follows the same path: it compares the new value
 * with the backing field and, only when they differ, calls the partial Changing hook, raises
 * PropertyChanging, stores the value, raises PropertyChanged with the property name and calls the
 * partial Changed hook. The database fills ID on insert, and ProcessTime is the only nullable
 * column.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace DORLELIO.PrintProcessor.Service.Model
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="COM_PRT.PrintJob")]
	public partial class COM_PRT_PrintJob : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance is reused for every change; because its property name is empty,
		/// PropertyChanging listeners learn that the entity is about to change but not which
		/// property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private string _PrintProcessor;
		
		private string _XML;
		
		private int _ErrorCode;
		
		private System.Nullable<System.DateTime> _ProcessTime;
		
		private System.DateTime _CreateTime;

    #region Extensibility Method Definitions
    /// <summary>
    /// C# drops calls to partial methods that have no body, so these hooks cost nothing unless
    /// another part of this partial class implements them to validate or react to a change.
    /// </summary>
    partial void OnCreated();
    partial void OnIDChanging(long value);
    partial void OnIDChanged();
    partial void OnPrintProcessorChanging(string value);
    partial void OnPrintProcessorChanged();
    partial void OnXMLChanging(string value);
    partial void OnXMLChanged();
    partial void OnErrorCodeChanging(int value);
    partial void OnErrorCodeChanged();
    partial void OnProcessTimeChanging(System.Nullable<System.DateTime> value);
    partial void OnProcessTimeChanged();
    partial void OnCreateTimeChanging(System.DateTime value);
    partial void OnCreateTimeChanged();
    #endregion
		
		public COM_PRT_PrintJob()
		{
			OnCreated();
		}
		
		/// <summary>
		/// IsDbGenerated with AutoSync.OnInsert means the IDENTITY value is read back into _ID
		/// after the row is inserted, so any ID set before insert is replaced by the database's
		/// value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Assigning the value already held raises no events, so the change tracker does
				// not see the entity as modified.
				if ((this._ID != value))
				{
					// The hook and PropertyChanging run before the field is overwritten, so a
					// tracker can still read the original value.
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false tells LINQ to SQL that this column, like XML below, is not nullable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrintProcessor", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string PrintProcessor
		{
			get
			{
				return this._PrintProcessor;
			}
			set
			{
				if ((this._PrintProcessor != value))
				{
					this.OnPrintProcessorChanging(value);
					this.SendPropertyChanging();
					this._PrintProcessor = value;
					this.SendPropertyChanged("PrintProcessor");
					this.OnPrintProcessorChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_XML", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
		public string XML
		{
			get
			{
				return this._XML;
			}
			set
			{
				if ((this._XML != value))
				{
					this.OnXMLChanging(value);
					this.SendPropertyChanging();
					this._XML = value;
					this.SendPropertyChanged("XML");
					this.OnXMLChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ErrorCode", DbType="Int NOT NULL")]
		public int ErrorCode
		{
			get
			{
				return this._ErrorCode;
			}
			set
			{
				if ((this._ErrorCode != value))
				{
					this.OnErrorCodeChanging(value);
					this.SendPropertyChanging();
					this._ErrorCode = value;
					this.SendPropertyChanged("ErrorCode");
					this.OnErrorCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProcessTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> ProcessTime
		{
			get
			{
				return this._ProcessTime;
			}
			set
			{
				// With Nullable comparison, null against a date counts as a change, while two
				// nulls or two equal dates do not.
				if ((this._ProcessTime != value))
				{
					this.OnProcessTimeChanging(value);
					this.SendPropertyChanging();
					this._ProcessTime = value;
					this.SendPropertyChanged("ProcessTime");
					this.OnProcessTimeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreateTime", DbType="DateTime NOT NULL")]
		public System.DateTime CreateTime
		{
			get
			{
				return this._CreateTime;
			}
			set
			{
				if ((this._CreateTime != value))
				{
					this.OnCreateTimeChanging(value);
					this.SendPropertyChanging();
					this._CreateTime = value;
					this.SendPropertyChanged("CreateTime");
					this.OnCreateTimeChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The null check lets the setters run when nothing has subscribed to the event.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// A new argument object is built per call because, unlike the changing event, this
				// one carries the property name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
