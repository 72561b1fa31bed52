/*
 * Keeps a list of string-keyed dictionaries, exposing them as an observable collection, adding one
 * dictionary at a time and clearing them all at once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio
{
    public interface IAdditionalInfoDictionaries
    {
        ObservableCollection<Dictionary<string, object>> GetAdditionalInfoDictionaries();
        void AddAdditionalInfoDictionary(Dictionary<string, object> dictionaryEntry);
        void ClearAllDictionaries();
    }
}
