/*
 * Holds one module's LED value and update time for data binding, along with error and hint state,
 * and copies them to and from a Module. Update pulls values from a Module into the properties, and
 * Save builds a new Module from them using a number the caller supplies. Each setter raises
 * PropertyChanged only when the value really changes. The LED setter also raises
 * ValidationRequested on every assignment, so subscribers can recheck the value and set the error
 * and hint properties, which this class itself never writes.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// モジュールデータビューモデル
    /// </summary>
    public class ModuleDataViewModel : PageViewModelBase
    {
        #region フィールド

        /// <summary>
        /// Backing fields for the public properties below; each is written only through its setter,
        /// so change notifications stay in step with the stored values.
        /// </summary>
        private int _led;
        private DateTime _createTime;
        private bool _errorOccured;
        private string _errorMessage;
        private bool _hintAvailable;
        private string _hintMessage;
        #endregion

        #region プロパティ

        #region パブリックプロパティ

        /// <summary>
        /// LED
        /// </summary>
        public int LED
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _led;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning an equal value skips PropertyChanged; for example, setting 5 when _led
                // is already 5 leaves bindings untouched.
                if(value != _led)
                {
                    _led = value;
                    RaisePropertyChanged(nameof(LED));
                }
                // Sits outside the if, so ValidationRequested fires on every assignment, including
                // 5 to 5, letting subscribers recheck even when nothing changed.
                RaiseValidationRequested();
            }
        }

        /// <summary>
        /// 更新時刻
        /// </summary>
        public DateTime CreateTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _createTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // DateTime inequality compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and raise no notification.
                if(value != _createTime)
                {
                    _createTime = value;
                    RaisePropertyChanged(nameof(CreateTime));
                }
            }
        }

        /// <summary>
        /// エラー検出の有効無効
        /// </summary>
        public bool ErrorOccured
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _errorOccured;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if(value != _errorOccured)
                {
                    _errorOccured = value;
                    RaisePropertyChanged(nameof(ErrorOccured));
                }
            }
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _errorMessage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // String != compares contents rather than references, so an equal but separate
                // string raises nothing, while null versus an empty string counts as a change.
                if(value != _errorMessage)
                {
                    _errorMessage = value;
                    RaisePropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        /// <summary>
        /// ヒントメッセージの有効無効
        /// </summary>
        public bool HintAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _hintAvailable;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if(value != _hintAvailable)
                {
                    _hintAvailable = value;
                    RaisePropertyChanged(nameof(HintAvailable));
                }
            }
        }

        /// <summary>
        /// ヒントメッセージ
        /// </summary>
        public string HintMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _hintMessage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if(value != _hintMessage)
                {
                    _hintMessage = value;
                    RaisePropertyChanged(nameof(HintMessage));
                }
            }
        }
        #endregion

        #region パブリックイベント
        /// <summary>
        /// 検証要求イベント
        /// </summary>
        public event EventHandler ValidationRequested;
        #endregion
        #endregion

        #region メソッド

        #region プライベートメソッド

        /// <summary>
        /// 検証要求イベントを発行します。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseValidationRequested()
        {
            // With no subscribers the null-conditional call does nothing, so LED can be set before
            // any validator is attached.
            ValidationRequested?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// ViewModelへモジュール情報を設定します。
        /// </summary>
        /// <param name="module"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(Module module)
        {
            // A null module is ignored, and the current values stay as they were with no
            // notification or validation.
            if(null == module)
            {
                return;
            }
            // LED is assigned first, so a ValidationRequested handler runs while CreateTime still
            // holds its previous value.
            LED = module.LED;
            CreateTime = module.CreateTime;
        }

        /// <summary>
        /// ViewModelからモジュール情報を作成します。
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Module Save(string number)
        {
            // The result carries only Number, LED and CreateTime; error and hint state stay in the
            // view model, and Number comes from the argument because no property here holds it.
            return new Module
            {
                Number = number,
                LED = LED,
                CreateTime = CreateTime,
            };
        }
        #endregion

        #region プロテクト多重定義メソッド

        /// <summary>
        /// リソースの破棄
        /// </summary>
        /// <param name="disposing">マネージリソース破棄の有無</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // _disposed comes from the base class; the first call only sets it, and later calls
            // find it true and do nothing, whatever disposing is.
            if(!_disposed)
            {
                _disposed = true;
            }
        }
        #endregion

        #endregion
    }
}
