using JalnoVioEntities.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace JalnoVio.App
{
    /// <summary>
    /// Puts the Languages dictionary into the application's resources, where the strings are looked up.
    /// </summary>
    [Export(typeof(ILanguageService))]
    public class LanguageService : ILanguageService
    {
        public void Initialize()
        {
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/JalnoVio;component/src/App/Languages.xaml")
            });
        }
    }
}
