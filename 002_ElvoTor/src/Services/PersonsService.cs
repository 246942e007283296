/*
 * Caches the persons of one system in the base entity list and builds three derived structures
 * from it: employees, visitors, and a dictionary keyed by each person's upper-cased number.
 * LoadData fills all of these together. It reloads when the first cached person belongs to another
 * system, and renames clashing numbers with a suffix, saving each rename through the transceiver.
 * Create, update and delete change only these in-memory structures. New and updated persons are
 * placed at a sorted position given by PersonUtils. The report filter list is stored separately
 * through SetDataMode and returned by GetPersonFilterForReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Services.Base;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Utils;
using ElvoTor.Utils.Persons;

namespace ElvoTor.Services
{
    public class PersonsService : DataServiceBase<Person, int>, IPersonsService
    {
        private IPersonsTransceiver mTransceiver = null;
        private bool IsFilteredPersonsCollectionDataMode = false;

        private ObservableCollection<Person> FilteredPersons = new ObservableCollection<Person>();
        private ObservableCollection<Person> _Visitors = new ObservableCollection<Person>();
        /// <summary>
        /// Keys are numbers in upper case, so number lookups ignore case; each key maps to the one
        /// person currently holding that number.
        /// </summary>
        private Dictionary<string, Person> _NumberToPersonDictionary = new Dictionary<string, Person>();
        private ObservableCollection<Person> FilteredPersonsForReport = new ObservableCollection<Person>();

        public PersonsService() : base(ListEntityType.Persons)
        {
        }

        private IPersonsTransceiver Transceiver
        {
            get
            {
                if (mTransceiver == null)
                {
                    mTransceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
                }
                return mTransceiver;
            }
        }

        public ObservableCollection<Person> GetPersonFilterForReport()
        {
            return FilteredPersonsForReport;
        }
        /// <summary>
        /// Replaces the report filter list with the caller's collection itself, so later changes to
        /// baseList show up in GetPersonFilterForReport.
        /// </summary>
        public void SetDataMode( ObservableCollection<Person> baseList, bool filtered)
        {
            FilteredPersonsForReport = baseList;
            IsFilteredPersonsCollectionDataMode = filtered;
        }

        public ObservableCollection<Person> GetPersonsBySystem( int idSystem)
        {
            LoadData(idSystem);
            return Entities;
        }
        public ObservableCollection<Person> GetEmployeesBySystem( int idSystem)
        {
            LoadData(idSystem);
            return FilteredPersons;
        }
        public ObservableCollection<Person> GetVisitorsBySystem( int idSystem)
        {
            LoadData(idSystem);
            return _Visitors;
        }

        /// <summary>
        /// An idPerson of 0 means a new person, and any match counts. Otherwise a match counts only
        /// if it belongs to a different person. For example, if person 7 holds "a1", checking "A1"
        /// gives false for id 7 and true for ids 9 and 0. A null personNumber throws on
        /// ToUpperInvariant.
        /// </summary>
        public bool ExistsPersonNumber(int idSystem, string personNumber, int idPerson)
        {
            LoadData(idSystem);

            if (_NumberToPersonDictionary.TryGetValue(personNumber.ToUpperInvariant(), out Person p))
            {
                if (idPerson == 0)
                    return true;
                if ( p.ID != idPerson && idPerson != 0)
                    return true;
            }
            return false;
        }
        public bool ExistsPersonNumber(int idSystem, string personNumber)
        {
            LoadData(idSystem);

            if (_NumberToPersonDictionary.TryGetValue(personNumber.ToUpperInvariant(), out Person p))
            {
                return true;
            }
            return false;
        }
        public Person GetPersonByNumber(int idSystem, string personNumber)
        {
            LoadData(idSystem);

            if (_NumberToPersonDictionary.TryGetValue(personNumber.ToUpperInvariant(), out Person p))
            {
                return p;
            }
            return null;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if another person already holds the same number
        /// in any case. Callers need ExistsPersonNumber to return false first. The person is then
        /// placed at its sorted position in the entity list and in the list for its type.
        /// </summary>
        public void CreatePerson(Person person)
        {
            LoadData( person.IDSystem);

            _NumberToPersonDictionary.Add(person.Number.ToUpperInvariant(), person);

            NumberModification( person );

            if (person.Type == PersonType.Employee)
                NumberModification(person, FilteredPersons);

            if (person.Type == PersonType.Visitor)
                NumberModification(person, _Visitors);
        }

        /// <summary>
        /// Drops every dictionary entry whose person has this ID, which removes the old number, and
        /// then adds the current one. Add throws if another person already holds the new number.
        /// Only the entity list is sorted again here; the employee and visitor lists are not
        /// repositioned.
        /// </summary>
        public void UpdatePerson( Person person)
        {
            LoadData( person.IDSystem);
            for( int i = 0; i < _NumberToPersonDictionary.Count; i++ )
            {
                if ( _NumberToPersonDictionary.Values.ElementAt(i).ID == person.ID )
                {
                    _NumberToPersonDictionary.Remove(_NumberToPersonDictionary.ElementAt(i).Key);
                }
            }
         
            _NumberToPersonDictionary.Add(person.Number.ToUpperInvariant(), person);

            NumberModificationUpdating(person);
        }
        /// <summary>
        /// The dictionary entry is found by the person's current number. The person is then removed
        /// from the entity list and from the list matching its type.
        /// </summary>
        public void DeletePerson(Person person )
        {
            LoadData(person.IDSystem);
            if (this._NumberToPersonDictionary.TryGetValue(person.Number.ToUpperInvariant(), out Person p))
            {
                this._NumberToPersonDictionary.Remove(person.Number.ToUpperInvariant());
            }
            this.RemoveEntity(person);

            if (person.Type == PersonType.Employee)
                this.FilteredPersons.Remove(person);

            if (person.Type == PersonType.Visitor)
                this._Visitors.Remove(person);
        }

        public Person GetPersonByID(int idSystem, int idPerson)
        {
            LoadData(idSystem);
            return GetByID(idPerson);
        }

        public void Reset(int idSystem)
        {
            this._NumberToPersonDictionary.Clear();
            this._Visitors.Clear();
            this.FilteredPersons.Clear();
            ClearEntities();
            DataLoaded = false;
        }

        /// <summary>
        /// The cached system is read from the first dictionary entry. A different idSystem causes a
        /// full Reset and a reload. Otherwise the method returns early when data is loaded or
        /// idSystem is 0; the 0 check applies only in that branch.
        /// </summary>
        private void LoadData(int idSystem)
        {
            bool otherSystemLoaded = _NumberToPersonDictionary.Count != 0
                && _NumberToPersonDictionary.ElementAt(0).Value.IDSystem != idSystem;

            if (otherSystemLoaded)
            {
                Reset(idSystem);
            }
            else
            {
                if (DataLoaded)
                    return;
                if (idSystem == 0)
                    return;
            }

            try
            {
                LoadingData = true;
                ObservableCollection<Person> persons = Transceiver.GetPersonsBySystem(idSystem);
                int count = persons.Count;
                ClearEntities();
                _NumberToPersonDictionary.Clear();
                _Visitors.Clear();
                FilteredPersons.Clear();

                // Clashing numbers get "_1", "_2" and so on until their upper-cased form is free,
                // and each rename is saved through the transceiver. For example, "P1", "p1", "P1"
                // stay "P1", then become "p1_1" and "P1_2", because "P1_1" is already taken when
                // the third one is checked.
                for (int i = 0; i < count; i++)
                {
                    int suffix = 1;
                    string originalNumber = persons[i].Number;
                    while (_NumberToPersonDictionary.TryGetValue(persons[i].Number.ToUpperInvariant(), out Person existing))
                    {
                        persons[i].Number = originalNumber + "_" + suffix.ToString();
                        Transceiver.UpdatePerson(persons[i]);
                        suffix++;
                    }

                    AddEntity(persons[i]);
                    _NumberToPersonDictionary.Add(persons[i].Number.ToUpperInvariant(), persons[i]);

                    if (persons[i].Type == PersonType.Employee)
                        FilteredPersons.Add(persons[i]);

                    if (persons[i].Type == PersonType.Visitor)
                        _Visitors.Add(persons[i]);
                }

                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }

        /// <summary>
        /// PersonUtils gives the sorted position in Entities for a new person; -1 means the person
        /// goes at the end.
        /// </summary>
        private void NumberModification(Person person)
        {
            PersonUtils personUtils = new PersonUtils();
            int index = personUtils.FindNewPersonIndexInToSortedList(Entities, person);
            if (index == -1)
            {
                AddEntity(person);
                return;
            }
            InsertEntity(index, person);
        }

        /// <summary>
        /// Same placement rule as above, applied to the employee or visitor list passed in.
        /// </summary>
        private void NumberModification(Person person, ObservableCollection<Person> list)
        {
            PersonUtils personUtils = new PersonUtils();
            int index = personUtils.FindNewPersonIndexInToSortedList(list, person);
            if (index == -1)
            {
                list.Add(person);
                return;
            }
            list.Insert(index, person);
        }

        /// <summary>
        /// PersonUtils returns two indexes for the updated person. When they are equal, nothing
        /// moves. Otherwise the person is removed and inserted at the second index, or appended
        /// when that index is -1.
        /// </summary>
        private void NumberModificationUpdating(Person person)
        {
            PersonUtils personUtils = new PersonUtils();
            (int, int) indexes = personUtils.FindReallocationPersonIndexInToSortedList(Entities, person);
            if (indexes.Item1 == indexes.Item2)
                return;

            RemoveEntity(person);
            if (indexes.Item2 != -1)
            {
                InsertEntity(indexes.Item2, person);
                return;
            }
            AddEntity(person);
        }
    }
}
