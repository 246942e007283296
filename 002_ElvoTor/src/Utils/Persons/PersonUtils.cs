using System;
using System.Collections.Generic;
using ElvoTor.DataModel;

namespace ElvoTor.Utils.Persons
{
    /// <summary>
    /// Helpers for persons: the place of a person in a list sorted by number, ignoring case, and
    /// the full name.
    /// </summary>
    public class PersonUtils
    {
        #region Public Methods

        /// <summary>
        /// The index before the first person whose number sorts after the new person's, or -1
        /// when the person goes at the end.
        /// </summary>
        public int FindNewPersonIndexInToSortedList(IList<Person> list, Person person)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (CompareNumbers(list[i], person) > 0)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The person's current index and the index it takes once removed and placed by number
        /// again (-1 for the end).
        /// </summary>
        public (int, int) FindReallocationPersonIndexInToSortedList(IList<Person> list, Person person)
        {
            int currentIndex = list.IndexOf(person);
            int newIndex = 0;

            for (int i = 0; i < list.Count; i++)
            {
                if (i == currentIndex)
                    continue;

                if (CompareNumbers(list[i], person) > 0)
                    return (currentIndex, newIndex);

                newIndex++;
            }
            return (currentIndex, -1);
        }

        /// <summary>
        /// First, middle and last name, separated by spaces; empty parts are left out.
        /// </summary>
        public string GetPersonCompleteName(Person person)
        {
            List<string> parts = new List<string>();

            foreach (string part in new string[] { person.FirstName, person.MiddleName, person.LastName })
            {
                if (!string.IsNullOrWhiteSpace(part))
                    parts.Add(part.Trim());
            }
            return string.Join(" ", parts);
        }

        #endregion

        #region Helper Methods

        private int CompareNumbers(Person a, Person b)
        {
            return string.Compare(a.Number, b.Number, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
