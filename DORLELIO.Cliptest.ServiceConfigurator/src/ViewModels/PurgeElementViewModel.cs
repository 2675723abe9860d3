/*
 * Edits one purge entry, a type plus an on/off flag, copying it in from a PurgeElement with Update
 * and out as a new PurgeElement with Save.
 */
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
	public partial class PurgeElementViewModel : ViewModelBase
	{
		private PurgeElementTypes _type;

		private bool _isActive;

		public PurgeElementTypes Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _type;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_type != value)
				{
					_type = value;
					RaisePropertyChanged("Type");
				}
			}
		}

		public bool IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isActive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_isActive != value)
				{
					_isActive = value;
					RaisePropertyChanged("IsActive");
					// Only a change to this flag marks the shared settings as unsaved; changing
					// Type does not. Update also goes through this setter, so loading a differing
					// flag sets it too.
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PurgeElementViewModel()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(PurgeElement element)
		{
			Type = element.Type;
			IsActive = element.IsActive;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PurgeElement Save()
		{
			return new PurgeElement(Type, IsActive);
		}
	}
}
