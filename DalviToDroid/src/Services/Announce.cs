namespace DalviTo.Services
{
    /// <summary>
    /// Spoken announcements; the platform head sets Instance to its own service at start-up.
    /// </summary>
    public abstract class Announce
    {
        public static Announce Instance { get; set; }
    }
}
