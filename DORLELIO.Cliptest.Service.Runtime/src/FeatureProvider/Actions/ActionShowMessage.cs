/*
 * Defines an event action that shows a message at a configured workplace, either the event's own
 * data or a fixed text from its configuration, through the shared StaticProcessor instance. The
 * action lives on the same ShowMessageConfiguration object that the configuration view model
 * edits. SaveSettings writes the edited or current settings back into the provider configuration
 * under this action's Id. That saved object then becomes the one later runs of Execute read.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    public class ActionShowMessage : ActionBase
    {
        public ActionShowMessage(Guid instanceId, string instanceName, string providerName, ShowMessageConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        private const string NAME = "Show Message";

        private ShowMessageConfiguration _configuration = null;
        private ShowMessageConfigurationViewModel _model = null;
        private System.Windows.Controls.UserControl _control = null;

        public override bool AllowDuplication
        {
            get { return true; }
        }

        public override string Description
        {
            get
            {
                return Define.FEATURE_PROVIDER_MODULE_ACTION_SHOW_MESSAGE_DESCRIPTION;
            }
        }

        public override EventActionTypes SupportedDataTypes
        {
            get { return (EventActionTypes)(0xFFFF); }
        }

        /// <summary>
        /// The model is built before the view, since the view takes it. Until the control exists,
        /// each call builds a fresh model. After that, both are cached.
        /// </summary>
        public override System.Windows.Controls.UserControl ConfigurationControl
        {
            get
            {
                if (_control == null)
                    _model = new ShowMessageConfigurationViewModel(_configuration);

                if (_control == null)
                    _control = new ShowMessageConfigurationView(_model);

                return _control;
            }
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            ActionResult result = null;

            try
            {
                // With no configured text, the event payload's string form is shown instead; it is
                // null when args or its Data is null.
                if (string.IsNullOrEmpty(_configuration.Message))
                {
                    StaticProcessor.GetInstance().HandleActionShowMessage(args?.Data?.ToString(), _configuration.Workplace, _configuration.IsErrorMessage);
                    result = new ActionResult(Id);
                }
                else
                {
                    // A configured text is wrapped in a ServerMessage and serialized, not passed
                    // as raw text.
                    StaticProcessor.GetInstance().HandleActionShowMessage(
                        Helper.Serialize(new ServerMessage { Message = _configuration.Message }, false).ToString()
                    , _configuration.Workplace, _configuration.IsErrorMessage);
                    result = new ActionResult(Id);
                }
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevels.Error, exception, LogDestination.File);
                result = new ActionResult(Id);
            }

            return (result);
        }

        public override void SaveSettings(DORLELIO.Library.Settings.SettingsBase configuration)
        {
            Configuration.ProviderConfiguration.ProviderConfiguration core = configuration as Configuration.ProviderConfiguration.ProviderConfiguration;

            // A configuration of the wrong type is logged and left unchanged.
            if (core == null)
            {
                Logger.Log(LogLevels.Error, Define.BASE_SETTINGS_SAVE_CAST_ERROR, LogDestination.Any);
                return;
            }

            ShowMessageConfiguration settings = core.ShowMessageConfigurations.FirstOrDefault(b => b.Id == Id);

            // Removing the first entry with this Id before adding keeps one entry per action in
            // the list.
            if (settings != null)
                core.ShowMessageConfigurations.Remove(settings);

            if (_model != null)
                settings = _model.Save();

            // If the view was never opened, _model is null and the current configuration is saved
            // as it is.
            if (settings == null)
                settings = _configuration;

            settings.Id = Id;
            settings.Name = Name;

            core.ShowMessageConfigurations.Add(settings);

            _configuration = settings;
        }
    }
}
