using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Web.Data
{
    /// <summary>
    /// The plug-in web pages (IWebComponent, DORLELIO.Cliptest.*.Web.dll) beside the service, loaded once.
    /// </summary>
    public static class WebComponents
    {
        private static readonly Lazy<WebComponentLoader> Loader = new Lazy<WebComponentLoader>(() =>
        {
            var loader = new WebComponentLoader();
            loader.DoImport(out _);
            return loader;
        });

        public static IEnumerable<IWebComponent> Components => Loader.Value.GetAllComponents() ?? Enumerable.Empty<IWebComponent>();
    }
}
