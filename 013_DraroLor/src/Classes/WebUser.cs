using System;

namespace DraroLor.Classes
{
    /// <summary>
    /// An account of the vendor's Web API: sent to register a customer, returned by authenticate
    /// with the bearer Token filled in.
    /// </summary>
    public class WebUser
    {
        public string Customer { get; set; }
        public string UserName { get; set; }
        public string Role { get; set; }
        public string Password { get; set; }
        public bool IsActive { get; set; }
        public int VelravexId { get; set; }
        public string Token { get; set; }
    }
}
