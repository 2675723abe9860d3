/*
 * Exposes two shared ICommand slots, one to initialize and one to delete all module data, as
 * static properties that views or view models can bind to.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// MasterDataViewModelのコマンド定義クラスです。
    /// </summary>
    public static class MasterDataViewModelCommands
    {
        #region データ保存＆読み込みコマンド

        /// <summary>
        /// 全モジュールデータを初期化するコマンド
        /// </summary>
        public static ICommand InitializeBoardCommand
        {
            // With no initializer this reads null until some code assigns a command, and because
            // it is static one value is shared by every user of the class.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 全モジュールデータを削除するコマンド
        /// </summary>
        public static ICommand DeleteBoardCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        #endregion
    }
}
