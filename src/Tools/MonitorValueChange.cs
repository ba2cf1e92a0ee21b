/*
 * Holds seven boolean station flags and raises a separate event when a property setter gets a
 * value different from the stored one. Setting the same value again raises nothing, and since
 * every field starts false, a first assignment of false is silent. Each setter raises its event
 * before storing the new value, so a handler that reads the property during the event still sees
 * the old value. Events fire synchronously on the thread that set the property, with the instance
 * as sender and null event arguments.
 */
using System;

namespace OffLineStation.Tools
{
    public class MonitorValueChange
    {
        /// <summary>
        /// All eight delegate types share the (sender, EventArgs) shape, so one handler method can
        /// be attached to any of the events.
        /// </summary>
        public delegate void PalletExitValueChanged(object sender, EventArgs e);
        public delegate void RequestValueChanged(object sender, EventArgs e);
        public delegate void PalletReleasedValueChanged(object sender, EventArgs e);
        public delegate void StationBlockedValueChanged(object sender, EventArgs e);
        public delegate void RequestReleaseValueChanged(object sender, EventArgs e);
        public delegate void WorkEnableValueChanged(object sender, EventArgs e);
        public delegate void HotTestValueChanged(object sender, EventArgs e);
        public delegate void ValueChanged(object sender, EventArgs e);

        /// <summary>
        /// The backing fields start false and change only through the property setters, which is
        /// what drives the events.
        /// </summary>
        private bool isPalletRepresent;//Pallet ready / Ready for transfer / Restart mode
        private bool isRequest;//reset
        private bool isPalletReleased;//Pallet released
        private bool isStationBlocked;//Station block / ...
        private bool isRequestRelease;//Request release
        private bool isWorkEnable;//Enable test / ...
        private bool isHotTest;//Hot Test Ready

        /// <summary>
        /// A change here raises OnPalletExitValueChanged.
        /// </summary>
        public bool IsPalletRepresent
        {
            get { return isPalletRepresent; }
            set {
                if(value != isPalletRepresent)
                {
                    WhenPalletExitValueChange();
                }
                isPalletRepresent = value;
            }
        }
        /// <summary>
        /// Each transition raises one event, so going from false to true and back raises
        /// OnRequestValueChanged twice.
        /// </summary>
        public bool IsRequest
        {
            get { return isRequest; }
            set
            {
                if (value != isRequest)
                {
                    WhenRequestValueChange();
                }
                isRequest = value;
            }
        }
        public bool IsPalletReleased
        {
            get { return isPalletReleased; }
            set
            {
                if (value != isPalletReleased)
                {
                    WhenPalletReleasedValueChange();
                }
                isPalletReleased = value;
            }
        }
        /// <summary>
        /// Transitions are not buffered, so a handler attached after a change never hears of that
        /// change.
        /// </summary>
        public bool IsStationBlocked
        {
            get { return isStationBlocked; }
            set
            {
                if (value != isStationBlocked)
                {
                    WhenStationBlockedValueChange();
                }
                isStationBlocked = value;
            }
        }
        public bool IsRequestRelease
        {
            get { return isRequestRelease; }
            set
            {
                if (value != isRequestRelease)
                {
                    WhenRequestReleaseValueChange();
                }
                isRequestRelease = value;
            }
        }
        /// <summary>
        /// Handlers receive null for e and must not read from it; the null check skips raising when
        /// nothing is subscribed.
        /// </summary>
        public event PalletExitValueChanged OnPalletExitValueChanged;
        private void WhenPalletExitValueChange()
        {
            if (this.OnPalletExitValueChanged != null)
            {
                OnPalletExitValueChanged(this, null);
            }
        }
        public event RequestValueChanged OnRequestValueChanged;
        private void WhenRequestValueChange()
        {
            if (this.OnRequestValueChanged != null)
            {
                OnRequestValueChanged(this, null);
            }
        }
        /// <summary>
        /// Declared with the RequestValueChanged delegate type and raised by changes to
        /// IsPalletReleased.
        /// </summary>
        public event RequestValueChanged OnPalletReleasedValueChanged;
        private void WhenPalletReleasedValueChange()
        {
            if (this.OnPalletReleasedValueChanged != null)
            {
                OnPalletReleasedValueChanged(this, null);
            }
        }
        public event StationBlockedValueChanged OnStationBlockedValueChanged;
        private void WhenStationBlockedValueChange()
        {
            if (this.OnStationBlockedValueChanged != null)
            {
                OnStationBlockedValueChanged(this, null);
            }
        }
        public event RequestReleaseValueChanged OnRequestReleaseValueChanged;
        private void WhenRequestReleaseValueChange()
        {
            if (this.OnRequestReleaseValueChanged != null)
            {
                OnRequestReleaseValueChanged(this, null);
            }
        }
        /// <summary>
        /// IsWorkEnable and IsHotTest use the same raise-then-store order as the properties above.
        /// </summary>
        public bool IsWorkEnable
        {
            get { return isWorkEnable; }
            set
            {
                if (value != isWorkEnable)
                {
                    WhenWorkEnableValueChange();
                }
                isWorkEnable = value;
            }
        }
        public event WorkEnableValueChanged OnWorkEnableValueChanged;
        private void WhenWorkEnableValueChange()
        {
            if (this.OnWorkEnableValueChanged != null)
            {
                OnWorkEnableValueChanged(this, null);
            }
        }
        public bool IsHotTest
        {
            get { return isHotTest; }
            set
            {
                if (value != isHotTest)
                {
                    WhenHotTestValueChange();
                }
                isHotTest = value;
            }
        }
        public event HotTestValueChanged OnHotTestValueChanged;
        private void WhenHotTestValueChange()
        {
            if (this.OnHotTestValueChanged != null)
            {
                OnHotTestValueChanged(this, null);
            }
        }
        public event ValueChanged OnValueChanged;
        private void WhenValueChange()
        {
            if (this.OnValueChanged != null)
            {
                OnValueChanged(this, null);
            }
        }

    }
}
