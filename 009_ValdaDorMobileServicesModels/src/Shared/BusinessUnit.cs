/*
 * Plain data holder for a business unit, pairing an integer Id and a Name with a Guid.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class BusinessUnit
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Guid Guid { get; set; }
    }
}
