/*
 * Adapts a generic enumerator of string-to-JsonData pairs to the non-generic IDictionaryEnumerator
 * interface, so ordered JSON objects can be enumerated as an IDictionary. Each member only
 * forwards to the wrapped enumerator, so position and ordering are its own.
 */
using System.Collections;
using System.Collections.Generic;


namespace LitJson
{
    internal class OrderedDictionaryEnumerator : IDictionaryEnumerator
    {
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;


        public object Current
        {
            get { return Entry; }
        }

        /// <summary>
        /// Each read builds a new DictionaryEntry from the current pair, and Current boxes it again
        /// as object.
        /// </summary>
        public DictionaryEntry Entry
        {
            get
            {
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                return new DictionaryEntry(curr.Key, curr.Value);
            }
        }

        public object Key
        {
            get { return list_enumerator.Current.Key; }
        }

        public object Value
        {
            get { return list_enumerator.Current.Value; }
        }


        public OrderedDictionaryEnumerator(
            IEnumerator<KeyValuePair<string, JsonData>> enumerator)
        {
            list_enumerator = enumerator;
        }


        public bool MoveNext()
        {
            return list_enumerator.MoveNext();
        }

        /// <summary>
        /// Reset passes straight through, so it behaves exactly as the wrapped enumerator's Reset
        /// does.
        /// </summary>
        public void Reset()
        {
            list_enumerator.Reset();
        }
    }
}
