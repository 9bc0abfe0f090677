/*
 * Holds a company's numeric id, its guid and its name. The id starts at -1 and the name starts
 * empty. Each new instance gets a freshly generated guid rather than Guid.Empty.
 */
using System;

namespace ValdaDor.Mobile.Platform.Models.DataModels.Auth.Login
{
    public class Company
    {
        public int Id { get; set; } = -1;
        public Guid Guid { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = string.Empty;
    }
}
