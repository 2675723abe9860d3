// Written for the build (missing from the first commit): MainViewModel's constructor, the fields its versions use but never
// declare (obfuscated names of fields without a readable twin; the others point at the readable fields of MainViewModel.cs),
// and the registration of its service handlers that Initialize calls.
using System.Windows.Input;
using DORLELIO.Cliptest.DataAccess;
using DORLELIO.Cliptest.ViewClient.GUI.Events;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MainViewModel
    {
        private static EventHandler<AuthenticationEventArgs> IGGNKNDEAGKBFBCIDLDNOCFMMBGJANKPHPJA; // UserLoggedIn
        private static EventHandler<AuthenticationEventArgs> CCJBNAMPHBMNHHLCLLPIEGNNLMPADFKLFHNL; // UserLoggedOut

        private ICommand CGHDFIJMNMPCPMFAGOADLMAAGNMKBLOPPPJK, KDALHKPFJOEFAOPOCNMDPHGBICNIPMDKHCHC, GELDEKMAPEADJIEGDFKJJILEOGBLCJHHOLNB,
            KGDPPPDKCHDNDKGKOALKFLOJFAKCMMHLEIID, FLKHGFGBNBNFCMBCJDAJAEOCNKEKJIHEFBBI, JEEOCKENMKKBKEDIIGDAALDDNIKIIOMFOMBM,
            HDNONLLBENMFCJDHMHGDOMJHMDNCAACKDOKH, OIIJBNOIFMHDLPCDNBACJHCGFEIGEOLFPIKK, PFBIEDKHAEHMFKJPPIPIBLNKHKCBHGNCOKCC,
            LGLDNNEPNGCILBBJFGPBLMGJCABCNJDEOPMG, NCHGMBLLJAIMKOAEACCDNFBGPPHCPNLIFMLG;

        private bool CKBGLBCKEECDEDELIBDHMOKINDCNEKHMALPH; // PopupIsShown
        private System.Timers.Timer MPEAABFGNNPGOLPLBLNGLCIFDCBMLDLLONGK; // exit timer (OnExitTimerElapsed)
        private string GKLGDKPAPGMJIEEAECPIHOPCDMPEHDIMPAAO; // reason of the last shutdown
        private CancellationTokenSource _licenseCancellationTokenSource;
        private DateTime _licenseExpiryTime;

        public MainViewModel()
        {
            Initialize();
            SetCommands();
            Connect();
        }

        private void RegisterCommunicationHandlers()
        {
            Communication.DataChanged += OnClientCallback;
            Communication.ResponseReceived += OnDataExchange;
            Communication.ExceptionOccured += OnExceptionOccured;
            Communication.ConnectionLost += OnConnectionClosed;
        }
    }
}
