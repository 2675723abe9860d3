namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System.Runtime.CompilerServices;

    using DORLELIO.Cliptest.Base.ClientSettings;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;

    /// <summary>
    /// Defines the <see cref="CounterSettingViewModel" />
    /// </summary>
    public partial class CounterSettingViewModel : EventingSettingBaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CounterSettingViewModel"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CounterSettingViewModel()
        {
        }

        /// <summary>
        /// The Save
        /// </summary>
        /// <returns>The <see cref="CounterEventing"/></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CounterEventing Save()
        {
            // Each call builds a new CounterEventing, so two saves never return the same object.
            var settings = new CounterEventing();

            // The returned instance belongs to the caller, and later edits to this view model do
            // not reach it.
            return settings;
        }

        /// <summary>
        /// The Update
        /// </summary>
        /// <param name="settings">The settings<see cref="CounterEventing"/></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(CounterEventing settings)
        {
        }
    }
}
