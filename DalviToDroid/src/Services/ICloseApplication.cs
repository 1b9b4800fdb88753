namespace DalviTo.Services
{
    /// <summary>
    /// Closes the app from shared code.
    /// </summary>
    public interface ICloseApplication
    {
    }
}
