/*
 * Simple holder for four strings: a manufacturer, model, description and URL. Each is assigned
 * from the matching constructor argument and stays publicly settable afterwards.
 */
namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class KnownDevicesHelper
    {
        #region Properties
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        #endregion //Properties

        #region Constructors

        /// <summary>
        /// The arguments are stored as given, with no null or format checks.
        /// </summary>
        public KnownDevicesHelper(string manufacturer, string model, string description, string url)
        {
            Manufacturer = manufacturer;
            Model = model;
            Description = description;
            Url = url;
        }

        #endregion //Constructors
    }
}
