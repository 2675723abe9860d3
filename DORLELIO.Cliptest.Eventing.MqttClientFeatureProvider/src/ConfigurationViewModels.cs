namespace DORLELIO.Cliptest.Eventing.MqttClientFeatureProvider.Configuration
{
    // The MQTT client provider holds only its configuration views (no provider in the repository):
    // their view models, with no members since the views bind none.
    public class ProviderConfigurationViewModel : ConfigurationViewModelBase
    {
    }

    public class MessageReceivedConfigurationViewModel : ConfigurationViewModelBase
    {
    }

    public class SendMessageConfigurationViewModel : ConfigurationViewModelBase
    {
    }
}
