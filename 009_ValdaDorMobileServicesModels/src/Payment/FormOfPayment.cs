/*
 * A form of payment with its guid, description, type and whether it is active.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Payment
{
    public class FormOfPayment
    {
        public Guid Guid { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public bool Active { get; set; }
    }
}
