/*
 * Holds a company's card group record: its master account, bank, issuer, posting account and
 * active flag.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Company
{
    public class CompanyCardGroup
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public bool IsActive { get; set; }
        public int TypeId { get; set; }
        public string MasterAccountNo { get; set; }
        public string Description { get; set; }
        public int BankId { get; set; }
        public string Issuer { get; set; }
        public string PostingAccount { get; set; }
        /// <summary>
        /// The statement close day is stored as a short day number, and no range is enforced here.
        /// </summary>
        public short StatementCloseDay { get; set; }
        public DateTime CreatedDate { get; set; }
        
    }
}
