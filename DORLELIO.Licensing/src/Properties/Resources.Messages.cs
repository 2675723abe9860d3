/*
 * Returns the automatic activation's message texts. Each property looks up its key through the
 * class's ResourceManager with resourceCulture, so the text follows that culture.
 * ResourceManager.GetString returns null when no resource has that key.
 */
namespace DORLELIO.Licensing.Properties {
    /// <summary>
    ///   The automatic activation's messages (read by ProductActivationViewModel, missing from the designer file).
    /// </summary>
    public partial class Resources {
        /// <summary>
        /// Each lookup key is a string literal equal to the property's name. Renaming a property
        /// leaves its key unchanged, and the resources must contain that exact key.
        /// </summary>
        public static string MessageAutomaticActivationErrorTitle => ResourceManager.GetString("MessageAutomaticActivationErrorTitle", resourceCulture);
        public static string MessageAutomaticActivationLicenseNotFound => ResourceManager.GetString("MessageAutomaticActivationLicenseNotFound", resourceCulture);
        public static string MessageAutomaticActivationFatalError => ResourceManager.GetString("MessageAutomaticActivationFatalError", resourceCulture);
        public static string MessageAutomaticActivationInvalidChannel => ResourceManager.GetString("MessageAutomaticActivationInvalidChannel", resourceCulture);
        public static string MessageAutomaticActivationBadRequest => ResourceManager.GetString("MessageAutomaticActivationBadRequest", resourceCulture);
        public static string MessageAutomaticActivationServiceUnavailable => ResourceManager.GetString("MessageAutomaticActivationServiceUnavailable", resourceCulture);
        public static string MessageAutomaticActivationCommunicationError => ResourceManager.GetString("MessageAutomaticActivationCommunicationError", resourceCulture);
        public static string MessageAutomaticActivationConfigurationError => ResourceManager.GetString("MessageAutomaticActivationConfigurationError", resourceCulture);
    }
}
