namespace JalnoVioEntities.Interfaces
{
    public interface ILanguageService
    {
        /// <summary>
        /// Puts the language resources into the application's resources.
        /// </summary>
        void Initialize();
    }
}
