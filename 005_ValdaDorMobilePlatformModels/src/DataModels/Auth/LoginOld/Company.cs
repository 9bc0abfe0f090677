/*
 * Holds a company's id, guid and name. Uid defaults to Guid.Empty.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.LoginOld
{
    public class Company
    {
        public int Id { get; set; }
        public Guid Uid { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
