/*
 * Keeps an observable list of string-keyed dictionaries that callers add to, read and clear. The
 * same collection instance lasts for the object's lifetime, so its change notifications reach
 * anyone holding it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace PRIRONOR.Calralio.Core
{
    public class AdditionalInfoDictionaries : IAdditionalInfoDictionaries
    {
        /// <summary>
        /// Returns the live collection rather than a snapshot.
        /// </summary>
        public ObservableCollection<Dictionary<string, object>> GetAdditionalInfoDictionaries()
        {
            return _additionalInfoDictionaries;
        }

        public void AddAdditionalInfoDictionary(Dictionary<string, object> dictionaryEntry)
        {
            _additionalInfoDictionaries.Add(dictionaryEntry);
        }

        public void ClearAllDictionaries()
        {
            _additionalInfoDictionaries.Clear();
        }

        private ObservableCollection<Dictionary<string, object>> _additionalInfoDictionaries = new ObservableCollection<Dictionary<string, object>>();

    }
}
