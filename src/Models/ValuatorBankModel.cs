/*
 * A valuator's bank account details: bank, branch, IFSCCode, account number and account type.
 */
using System;

namespace ePen.Models
{
    public class ValuatorBankModel
    {
        public String ValuatorCode { get; set; }
        public string BankName { get; set; }
        public string BranchName { get; set; }
        public string IFSCCode { get; set; }
        public string AccountNo { get; set; }
        public AccountTypes AccountType { get; set; }
        public ValuatorModel Valuator { get; set; }
    }
}
