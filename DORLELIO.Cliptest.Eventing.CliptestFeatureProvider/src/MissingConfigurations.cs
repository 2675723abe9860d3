/*
 * Holds the settings classes for three Cliptest capabilities (add a note, change a clip's status,
 * execute a scan), a view model that copies the add-note settings to and from its form, and a
 * shared HTTP helper. Each settings class carries an Id and a Name next to its own values, and
 * every property has a Setting attribute, most with an empty-string argument. The HTTP helper is
 * one shared instance whose single HttpClient sends every request. Building a request also stores
 * a copy of its URL with the password masked, which GetLatestUrlWithMaskedPassword returns
 * afterwards.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Workplace whose running test gets the note; an empty note takes the event's text.
    /// </summary>
    public class AddNoteConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting] public Guid Id { get; set; }
        [Setting("")] public string Name { get; set; }
        [Setting("")] public string Workplace { get; set; }
        [Setting("")] public string Note { get; set; }
    }

    public class AddNoteConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _workplace;
        private string _note;

        /// <summary>
        /// Setting a property raises a change notification, so a bound form follows both
        /// programmatic updates and user edits.
        /// </summary>
        public string Workplace { get => _workplace; set { _workplace = value; RaisePropertyChanged(); } }
        public string Note { get => _note; set { _note = value; RaisePropertyChanged(); } }

        public AddNoteConfigurationViewModel(AddNoteConfiguration configuration) => Update(configuration);

        /// <summary>
        /// Save builds a new configuration from the two form fields only, so Id and Name keep their
        /// defaults.
        /// </summary>
        public AddNoteConfiguration Save() => new() { Workplace = Workplace, Note = Note };

        public void Update(AddNoteConfiguration configuration)
        {
            // A null configuration sets both fields to null rather than throwing.
            Workplace = configuration?.Workplace;
            Note = configuration?.Note;
        }
    }

    /// <summary>
    /// Clip address and the state the action sets.
    /// </summary>
    public class ChangeClipStatusConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting] public Guid Id { get; set; }
        [Setting("")] public string Name { get; set; }
        [Setting("")] public string ClipAddress { get; set; }
        [Setting(ClipState.Pressed)] public ClipState ClipState { get; set; }
    }

    /// <summary>
    /// Workplace and the scan data the action executes (empty: the event's scan text).
    /// </summary>
    public class ExecuteScanConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting] public Guid Id { get; set; }
        [Setting("")] public string Name { get; set; }
        [Setting("")] public string Workplace { get; set; }
        [Setting("")] public string ScanData { get; set; }
    }

    /// <summary>
    /// HTTP GET/POST with basic authentication, or with the credentials in the URL.
    /// </summary>
    public class HttpService
    {
        /// <summary>
        /// Every caller shares this instance, so all of them use one HttpClient and one masked-URL
        /// field.
        /// </summary>
        public static HttpService Instance { get; } = new HttpService();

        private readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Each CreateRequest overwrites this value, so it always describes the request built most
        /// recently.
        /// </summary>
        private string _latestUrlWithMaskedPassword = string.Empty;

        public string GetLatestUrlWithMaskedPassword() => _latestUrlWithMaskedPassword;

        private HttpRequestMessage CreateRequest(HttpMethod method, string url, string user, string password, bool appendCredentialsToUrl)
        {
            if (!url.Contains("://"))
                url = "http://" + url;
            var uri = new UriBuilder(url);
            var request = new HttpRequestMessage(method, uri.Uri);
            if (appendCredentialsToUrl)
            {
                // UriBuilder.Uri builds a new Uri on each read. The request therefore keeps the
                // real credentials taken at 86, while the builder's password is then set to "****"
                // for the stored copy.
                uri.UserName = user;
                uri.Password = password;
                request.RequestUri = uri.Uri;
                uri.Password = "****";
            }
            else if (!string.IsNullOrEmpty(user))
            {
                // The Basic header carries base64 of the UTF-8 text "user:password", so user "a"
                // with password "b" gives "YTpi". With no user name, no header is sent.
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{password}")));
            }
            _latestUrlWithMaskedPassword = uri.Uri.ToString();
            return request;
        }

        public async Task<string> GetAsync(string url, string user, string password, bool appendCredentialsToUrl)
        {
            // The body is returned as text whatever the status code, so an error page comes back
            // as an ordinary string.
            using var response = await _client.SendAsync(CreateRequest(HttpMethod.Get, url, user, password, appendCredentialsToUrl));
            return await response.Content.ReadAsStringAsync();
        }

        public async Task<string> PostAsync(string url, string user, string password, bool appendCredentialsToUrl, string content, string contentType)
        {
            var request = CreateRequest(HttpMethod.Post, url, user, password, appendCredentialsToUrl);
            // A null body is sent as empty text, and an empty content type falls back to
            // text/plain.
            request.Content = new StringContent(content ?? string.Empty, Encoding.UTF8, string.IsNullOrEmpty(contentType) ? "text/plain" : contentType);
            using var response = await _client.SendAsync(request);
            return await response.Content.ReadAsStringAsync();
        }
    }
}
