/*
 * Condition settings that name a workplace, alongside an identifier and a display name, declared
 * as Setting-attributed properties on a SettingsBase.
 */
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class EmptytestRunningForWorkplaceConfiguration : SettingsBase, IConditionConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting("")]
        public string Name { get; set; }

        [Setting("")]
        public string Workplace { get; set; }
    }
}
