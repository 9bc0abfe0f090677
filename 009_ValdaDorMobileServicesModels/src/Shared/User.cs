/*
 * A basic user record holding an integer id, a Guid and a single Name string.
 */
using System;

namespace ValdaDor.Mobile.Services.Models.Shared
{
    public class User
    {
        public int Id { get; set; }

        public Guid Guid { get; set; }

        public string Name { get; set; }
    }
}
