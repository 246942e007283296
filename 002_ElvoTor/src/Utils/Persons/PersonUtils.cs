using ElvoTor.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.Utils.Persons
{
    /// <summary>
    /// Helpers for persons: the complete name, and the place of a person in a list sorted by
    /// number.
    /// </summary>
    public class PersonUtils
    {
        public PersonUtils()
        {
        }

        /// <summary>
        /// Title, first, middle and last name and suffix, the empty ones left out, separated by one
        /// space.
        /// </summary>
        public string GetPersonCompleteName(Person person)
        {
            string[] parts = { person.Title, person.FirstName, person.MiddleName, person.LastName, person.Suffix };
            return string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }

        /// <summary>
        /// Index at which the person goes in a list sorted by number (case ignored), or -1 when it
        /// goes at the end.
        /// </summary>
        public int FindNewPersonIndexInToSortedList(IList<Person> sortedList, Person person)
        {
            for (int i = 0; i < sortedList.Count; i++)
            {
                if (StringComparer.OrdinalIgnoreCase.Compare(sortedList[i].Number, person.Number) > 0)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The current index of a person in the sorted list, and the index it goes to once taken
        /// out of the list (-1 for the end).
        /// </summary>
        public (int, int) FindReallocationPersonIndexInToSortedList(IList<Person> sortedList, Person person)
        {
            int oldIndex = sortedList.IndexOf(person);
            List<Person> others = sortedList.Where(p => !ReferenceEquals(p, person)).ToList();
            return (oldIndex, FindNewPersonIndexInToSortedList(others, person));
        }
    }
}
