namespace ElvoTor.Utils.Users
{
    /// <summary>
    /// One entry of the supervisor password file; the password is protected for the machine.
    /// </summary>
    public class SupervisorInfo
    {
        public int IDSystem { get; set; }
        public string SystemNumber { get; set; }
        public string UserName { get; set; }
        public byte[] Password { get; set; }
    }
}
