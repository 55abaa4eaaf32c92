/*
 * A valuator with flags for a password change and for details still to be collected, plus type,
 * status, personal, identity and bank details, and a collection of settings.
 */
using ePen.Models.Enums;
using System.Collections.Generic;
using System.Linq;

namespace ePen.Models
{
    public class ValuatorModel
    {
        public string Code { get; set; }
        public bool ShouldChangePassword { get; set; }
        public bool ShouldCollectIdentityDetails { get; set; }
        public bool ShouldCollectBankDetails { get; set; }
        public bool ShouldCollectPersonalDetails { get; set; }
        public ValuatorTypes ValuatorType { get; set; }
        public ValuatorStatuses Status { get; set; }
        public ValuatorPersonalModel PersonalDetail { get; set; }
        public ValuatorIdentityModel IdentityDetail { get; set; }
        public ValuatorBankModel BankDetail { get; set; }
        public ICollection<ValuatorSettingModel> Settings { get; set; }

        private ValuatorSettingModel _currentSetting;
        /// <summary>
        /// When Settings has exactly one entry, returns that entry and ignores any stored value.
        /// Otherwise, including when Settings is empty, returns whatever was last set, which may be
        /// null. Settings must not be null.
        /// </summary>
        public ValuatorSettingModel CurrentSetting
        {
            get
            {
                if (this.Settings.Count() == 1)
                    return this.Settings.ToList().ElementAt(0);
                else
                    return _currentSetting;
            }
            set
            {
                _currentSetting = value;
            }
        }
    }
}
