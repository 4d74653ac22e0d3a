/*
 * Derives show/hide flags for one scheduled service row from the inherited ExpireDate and Price
 * and from the settable RemindIsEnabled and IsScheduled. Each flag is recomputed from current
 * values on every read. InformationStackIsVisible and MiddleButtonStackIsVisible are built from
 * the other flags.
 */
using System;
using DalvaRio.Infra;
using DalvaRio.Service.APIObjects;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class EnrichedServiceScheduled : ServiceScheduled
    {
        public EnumRemindMe RemindIsEnabled {get; set;}

        //INDICA OS SERVICOS DE MAIS DE 17 DIAS(HORAS) QUE NAO SEJAM HOJE:
        public bool? IsScheduled { get; set; }

        public const int YESTERDAY = -1;

        public bool ServiceExpireIsVisible
        {
            get
            {
                // The ticks are compared with DateTime.Today, which is midnight of the current
                // day, so only earlier days count as expired. An ExpireDate of yesterday 23:59
                // gives true, and today 00:01 gives false.
                if (this.ExpireDate == null) return false;
                if (this.ExpireDate.Value.Ticks < DateTime.Today.Ticks) return true;
                return false;
            }
        }

        public bool InformationStackIsVisible
        {
            get
            {
                // False only when all three stacks are hidden, so any one visible stack shows the
                // information area.
                if (this.MoneyStackIsVisible == false &&
                    this.ThreeDotsStackIsVisible == false &&
                    this.NotificationStackIsVisible == false
                    ) return false;
                return true;
            }
        }

        public bool MoneyStackIsVisible
        {
            get
            {
                if (string.IsNullOrEmpty(Price)) return false;
                return true;
            }
        }

        public bool ThreeDotsStackIsVisible
        {
            get
            {
                // A null IsScheduled counts as true, so the three dots also show when the value
                // was never set.
                if (this.IsScheduled == null) return true;
                if ((bool)this.IsScheduled) return true;
                return false;
            }
        }

        public bool NotificationStackIsVisible
        {
            get
            {
                // Only these three reminder values show the notification stack.
                if (this.RemindIsEnabled == EnumRemindMe.Alarm) return true;
                if (this.RemindIsEnabled == EnumRemindMe.AlarmAndBellOn) return true;
                if (this.RemindIsEnabled == EnumRemindMe.BellOn) return true;

                return false;
            }
        }

        public bool MiddleButtonStackIsVisible
        {
            get
            {
                // An expired service gets no middle button even when its three dots show.
                return ThreeDotsStackIsVisible && ServiceExpireIsVisible == false;
            }
        }
    }
}
