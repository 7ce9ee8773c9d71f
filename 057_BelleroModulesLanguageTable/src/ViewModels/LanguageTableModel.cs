/*
 * Builds a view model holding thirty-two language regions, one per ID from 1 to 32, each exposed
 * as a bindable property that raises PropertyChanged when replaced. The constructor receives an
 * ILanguageService and runs three fill methods in turn, covering IDs 1 to 10, 11 to 20 and 21 to
 * 32. Each fill step asks the service for the region with one ID and keeps the first match. When
 * none comes back, it asks the service for a fresh region and sets its ID, a name of "Table" plus
 * the ID, IsSelected false and the font "English_Gothic". Later replacements go through the
 * setters and notify listeners.
 */
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services.Language;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>
    /// Holds the slots as separate named properties rather than a collection, so a view binds to
    /// each by name, such as TableSeven. Adding a thirty-third slot would need a new field,
    /// property, setter name string and fill step.
    /// </summary>
    public class LanguageTableModel : INotifyPropertyChanged
    {
        #region fields

        /// <summary>
        /// Each field backs the property with the matching name. The fill methods mostly write
        /// these fields directly, which skips the setter's PropertyChanged raise; no handler can be
        /// attached before the constructor returns, so nothing is lost.
        /// </summary>
        private ILanguageRegion _tableEight;
        private ILanguageRegion _tableEighteen;
        private ILanguageRegion _tableEleven;
        private ILanguageRegion _tableFifteen;
        private ILanguageRegion _tableFirst;
        private ILanguageRegion _tableFive;
        private ILanguageRegion _tableFour;
        private ILanguageRegion _tableFourteen;
        private ILanguageRegion _tableNine;
        private ILanguageRegion _tableNineteen;
        private ILanguageRegion _tableSeven;
        private ILanguageRegion _tableSeventeen;
        private ILanguageRegion _tableSix;
        private ILanguageRegion _tableSixteen;
        private ILanguageRegion _tableTen;
        private ILanguageRegion _tableThirteen;
        private ILanguageRegion _tableThirty;
        private ILanguageRegion _tableThirtyOne;
        private ILanguageRegion _tableThirtyTwo;
        private ILanguageRegion _tableThree;
        /// <summary>
        /// Backs the TableTwelve property. The field keeps its own spelling, so search for both
        /// spellings when tracing writes to slot 12.
        /// </summary>
        private ILanguageRegion _tableTweleve;
        private ILanguageRegion _tableTwenty;
        private ILanguageRegion _tableTwentyEight;
        private ILanguageRegion _tableTwentyFive;
        private ILanguageRegion _tableTwentyFour;
        private ILanguageRegion _tableTwentyNine;
        private ILanguageRegion _tableTwentyOne;
        private ILanguageRegion _tableTwentySeven;
        private ILanguageRegion _tableTwentySix;
        private ILanguageRegion _tableTwentyThree;
        private ILanguageRegion _tableTwentyTwo;
        private ILanguageRegion _tableTwo;
        #endregion

        #region constructors

        /// <summary>
        /// Requires a non-null languageService, because it is dereferenced in the first fill step.
        /// The service is used only here and is not stored, so this model cannot reload regions
        /// later; fresh data needs a new instance or direct property assignment.
        /// </summary>
        public LanguageTableModel(ILanguageService languageService)
        {
            // The three groups write separate fields, so their order only decides the order of
            // service calls: IDs 1 to 10, then 11 to 20, then 21 to 32.
            CreateTenTables(languageService);
            Create20STables(languageService);
            // Runs last and sets slots 21 to 32; once it returns, every one of the thirty-two
            // slots has been assigned.
            Create30STables(languageService);
        }

        #endregion

        #region methods

        /// <summary>
        /// Fills slots 11 to 20. Each slot follows the same two-step rule: look up by ID, then
        /// create a region and set its defaults only if the lookup gave nothing. A region found
        /// through the service is kept as returned, and none of its ID, Name, IsSelected or Font
        /// values is overwritten.
        /// </summary>
        private void Create20STables(ILanguageService languageService)
        {
            // GetLanguageRegionsById takes a list of IDs, and a one-element list is passed.
            // FirstOrDefault keeps the first region returned, so if two regions came back for ID
            // 11 the second would be ignored; an empty result yields null.
            _tableEleven =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {11})
                    .FirstOrDefault();

            // Null means no region came back for ID 11, so a default one is built below.
            if (_tableEleven == null)
            {
                _tableEleven = languageService.CreateLanguageRegion();
                // The new region is reached through the TableEleven getter, which reads the field
                // just assigned. These writes change the region object itself and raise nothing on
                // this model.
                TableEleven.ID = 11;
                // The name is the word Table followed by the ID, so slot 11 gets "Table11"; the
                // same pattern gives "Table1" through "Table32" in the other fill steps.
                TableEleven.Name = "Table11";
                TableEleven.IsSelected = false;
                TableEleven.Font = "English_Gothic";
            }
            // Slot 12 writes the field _tableTweleve but sets its defaults through the TableTwelve
            // property; both reach the same storage.
            _tableTweleve =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {12})
                    .FirstOrDefault();

            if (_tableTweleve == null)
            {
                _tableTweleve = languageService.CreateLanguageRegion();
                TableTwelve.ID = 12;
                TableTwelve.Name = "Table12";
                TableTwelve.IsSelected = false;
                TableTwelve.Font = "English_Gothic";
            }
            _tableThirteen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {13})
                    .FirstOrDefault();

            if (_tableThirteen == null)
            {
                _tableThirteen = languageService.CreateLanguageRegion();
                TableThirteen.ID = 13;
                TableThirteen.Name = "Table13";
                TableThirteen.IsSelected = false;
                TableThirteen.Font = "English_Gothic";
            }
            _tableFourteen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {14})
                    .FirstOrDefault();

            if (_tableFourteen == null)
            {
                _tableFourteen = languageService.CreateLanguageRegion();
                TableFourteen.ID = 14;
                TableFourteen.Name = "Table14";
                TableFourteen.IsSelected = false;
                TableFourteen.Font = "English_Gothic";
            }
            _tableFifteen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {15})
                    .FirstOrDefault();

            if (_tableFifteen == null)
            {
                _tableFifteen = languageService.CreateLanguageRegion();
                TableFifteen.ID = 15;
                TableFifteen.Name = "Table15";
                TableFifteen.IsSelected = false;
                TableFifteen.Font = "English_Gothic";
            }
            _tableSixteen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {16})
                    .FirstOrDefault();

            if (_tableSixteen == null)
            {
                _tableSixteen = languageService.CreateLanguageRegion();
                TableSixteen.ID = 16;
                TableSixteen.Name = "Table16";
                TableSixteen.IsSelected = false;
                TableSixteen.Font = "English_Gothic";
            }
            _tableSeventeen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {17})
                    .FirstOrDefault();

            if (_tableSeventeen == null)
            {
                _tableSeventeen = languageService.CreateLanguageRegion();
                TableSeventeen.ID = 17;
                TableSeventeen.Name = "Table17";
                TableSeventeen.IsSelected = false;
                TableSeventeen.Font = "English_Gothic";
            }
            _tableEighteen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {18})
                    .FirstOrDefault();

            if (_tableEighteen == null)
            {
                _tableEighteen = languageService.CreateLanguageRegion();
                TableEighteen.ID = 18;
                TableEighteen.Name = "Table18";
                TableEighteen.IsSelected = false;
                TableEighteen.Font = "English_Gothic";
            }
            _tableNineteen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {19})
                    .FirstOrDefault();

            if (_tableNineteen == null)
            {
                // Unlike its neighbours, this slot assigns through the TableNineteen setter, which
                // raises PropertyChanged for "TableNineteen". No handler can be attached during
                // construction, so the result is the same as a direct field write.
                TableNineteen = languageService.CreateLanguageRegion();
                TableNineteen.ID = 19;
                TableNineteen.Name = "Table19";
                TableNineteen.IsSelected = false;
                TableNineteen.Font = "English_Gothic";
            }
            _tableTwenty =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {20})
                    .FirstOrDefault();

            // Last slot of this group. ID 20 is the upper bound here, and 21 is the first ID
            // handled by Create30STables.
            if (_tableTwenty == null)
            {
                _tableTwenty = languageService.CreateLanguageRegion();
                TableTwenty.ID = 20;
                TableTwenty.Name = "Table20";
                TableTwenty.IsSelected = false;
                TableTwenty.Font = "English_Gothic";
            }
        }

        /// <summary>
        /// Fills slots 21 to 32, twelve slots rather than ten, so this group ends at the highest ID
        /// the model holds. It uses the same lookup-then-create rule as the other fill methods.
        /// </summary>
        private void Create30STables(ILanguageService languageService)
        {
            // Slot 21 is read, tested and assigned entirely through the TableTwentyOne property,
            // so both assignments go through the setter. The event it raises finds no subscriber
            // this early.
            TableTwentyOne =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {21})
                    .FirstOrDefault();

            if (TableTwentyOne == null)
            {
                TableTwentyOne = languageService.CreateLanguageRegion();
                TableTwentyOne.ID = 21;
                TableTwentyOne.Name = "Table21";
                TableTwentyOne.IsSelected = false;
                TableTwentyOne.Font = "English_Gothic";
            }

            // From slot 22 on, the group goes back to writing backing fields directly and uses the
            // properties only to set defaults.
            _tableTwentyTwo =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {22})
                    .FirstOrDefault();

            if (_tableTwentyTwo == null)
            {
                _tableTwentyTwo = languageService.CreateLanguageRegion();
                TableTwentyTwo.ID = 22;
                TableTwentyTwo.Name = "Table22";
                TableTwentyTwo.IsSelected = false;
                TableTwentyTwo.Font = "English_Gothic";
            }
            _tableTwentyThree =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {23})
                    .FirstOrDefault();

            if (_tableTwentyThree == null)
            {
                _tableTwentyThree = languageService.CreateLanguageRegion();
                TableTwentyThree.ID = 23;
                TableTwentyThree.Name = "Table23";
                TableTwentyThree.IsSelected = false;
                TableTwentyThree.Font = "English_Gothic";
            }
            _tableTwentyFour =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {24})
                    .FirstOrDefault();

            if (_tableTwentyFour == null)
            {
                _tableTwentyFour = languageService.CreateLanguageRegion();
                TableTwentyFour.ID = 24;
                TableTwentyFour.Name = "Table24";
                TableTwentyFour.IsSelected = false;
                TableTwentyFour.Font = "English_Gothic";
            }
            _tableTwentyFive =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {25})
                    .FirstOrDefault();

            if (_tableTwentyFive == null)
            {
                _tableTwentyFive = languageService.CreateLanguageRegion();
                TableTwentyFive.ID = 25;
                TableTwentyFive.Name = "Table25";
                TableTwentyFive.IsSelected = false;
                TableTwentyFive.Font = "English_Gothic";
            }
            _tableTwentySix =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {26})
                    .FirstOrDefault();

            if (_tableTwentySix == null)
            {
                _tableTwentySix = languageService.CreateLanguageRegion();
                TableTwentySix.ID = 26;
                TableTwentySix.Name = "Table26";
                TableTwentySix.IsSelected = false;
                TableTwentySix.Font = "English_Gothic";
            }
            _tableTwentySeven =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {27})
                    .FirstOrDefault();

            // Creation happens only inside this branch, so a region already returned for ID 27
            // keeps whatever Name and Font it came with.
            if (_tableTwentySeven == null)
            {
                _tableTwentySeven = languageService.CreateLanguageRegion();
                TableTwentySeven.ID = 27;
                TableTwentySeven.Name = "Table27";
                TableTwentySeven.IsSelected = false;
                TableTwentySeven.Font = "English_Gothic";
            }
            _tableTwentyEight =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {28})
                    .FirstOrDefault();

            if (_tableTwentyEight == null)
            {
                _tableTwentyEight = languageService.CreateLanguageRegion();
                TableTwentyEight.ID = 28;
                TableTwentyEight.Name = "Table28";
                TableTwentyEight.IsSelected = false;
                TableTwentyEight.Font = "English_Gothic";
            }
            _tableTwentyNine =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {29})
                    .FirstOrDefault();

            if (_tableTwentyNine == null)
            {
                _tableTwentyNine = languageService.CreateLanguageRegion();
                TableTwentyNine.ID = 29;
                TableTwentyNine.Name = "Table29";
                TableTwentyNine.IsSelected = false;
                TableTwentyNine.Font = "English_Gothic";
            }
            _tableThirty =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {30})
                    .FirstOrDefault();

            if (_tableThirty == null)
            {
                _tableThirty = languageService.CreateLanguageRegion();
                TableThirty.ID = 30;
                TableThirty.Name = "Table30";
                TableThirty.IsSelected = false;
                TableThirty.Font = "English_Gothic";
            }
            _tableThirtyOne =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {31})
                    .FirstOrDefault();

            if (_tableThirtyOne == null)
            {
                _tableThirtyOne = languageService.CreateLanguageRegion();
                TableThirtyOne.ID = 31;
                TableThirtyOne.Name = "Table31";
                TableThirtyOne.IsSelected = false;
                TableThirtyOne.Font = "English_Gothic";
            }
            // Slot 32 is the final ID; a lookup that finds nothing here produces a region named
            // "Table32".
            _tableThirtyTwo =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {32})
                    .FirstOrDefault();

            if (_tableThirtyTwo == null)
            {
                _tableThirtyTwo = languageService.CreateLanguageRegion();
                TableThirtyTwo.ID = 32;
                TableThirtyTwo.Name = "Table32";
                TableThirtyTwo.IsSelected = false;
                TableThirtyTwo.Font = "English_Gothic";
            }
        }

        /// <summary>
        /// Fills slots 1 to 10 and is the first fill method the constructor calls. Here the slot
        /// for ID 1 is named TableFirst, while the others use the spelled-out number.
        /// </summary>
        private void CreateTenTables(ILanguageService languageService)
        {
            // Trace for ID 1: the service is asked for regions with ID 1. An empty result makes
            // FirstOrDefault give null, and the branch below creates a region with ID 1, Name
            // "Table1", IsSelected false and Font "English_Gothic". A returned region is used
            // unchanged.
            _tableFirst =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {1}).FirstOrDefault();

            if (_tableFirst == null)
            {
                // CreateLanguageRegion is called only when the lookup failed, so slots that
                // already have a region from the service never trigger a creation call.
                _tableFirst = languageService.CreateLanguageRegion();
                TableFirst.ID = 1;
                TableFirst.Name = "Table1";
                TableFirst.IsSelected = false;
                TableFirst.Font = "English_Gothic";
            }
            _tableTwo =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {2}).FirstOrDefault();

            if (_tableTwo == null)
            {
                _tableTwo = languageService.CreateLanguageRegion();
                TableTwo.ID = 2;
                TableTwo.Name = "Table2";
                TableTwo.IsSelected = false;
                TableTwo.Font = "English_Gothic";
            }
            _tableThree =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {3}).FirstOrDefault();

            if (_tableThree == null)
            {
                _tableThree = languageService.CreateLanguageRegion();
                TableThree.ID = 3;
                TableThree.Name = "Table3";
                TableThree.IsSelected = false;
                TableThree.Font = "English_Gothic";
            }
            _tableFour =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {4}).FirstOrDefault();

            if (_tableFour == null)
            {
                _tableFour = languageService.CreateLanguageRegion();
                TableFour.ID = 4;
                TableFour.Name = "Table4";
                TableFour.IsSelected = false;
                TableFour.Font = "English_Gothic";
            }
            _tableFive =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {5}).FirstOrDefault();

            if (_tableFive == null)
            {
                _tableFive = languageService.CreateLanguageRegion();
                TableFive.ID = 5;
                TableFive.Name = "Table5";
                TableFive.IsSelected = false;
                TableFive.Font = "English_Gothic";
            }
            _tableSix =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {6}).FirstOrDefault();

            if (_tableSix == null)
            {
                _tableSix = languageService.CreateLanguageRegion();
                TableSix.ID = 6;
                TableSix.Name = "Table6";
                TableSix.IsSelected = false;
                TableSix.Font = "English_Gothic";
            }
            _tableSeven =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {7}).FirstOrDefault();

            if (_tableSeven == null)
            {
                _tableSeven = languageService.CreateLanguageRegion();
                TableSeven.ID = 7;
                TableSeven.Name = "Table7";
                TableSeven.IsSelected = false;
                TableSeven.Font = "English_Gothic";
            }
            _tableEight =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {8}).FirstOrDefault();

            if (_tableEight == null)
            {
                _tableEight = languageService.CreateLanguageRegion();
                // The ID is set first, matching the number used in the lookup just above, so a
                // retried lookup for 8 and the created region agree on the key.
                TableEight.ID = 8;
                TableEight.Name = "Table8";
                TableEight.IsSelected = false;
                TableEight.Font = "English_Gothic";
            }
            _tableNine =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {9}).FirstOrDefault();

            if (_tableNine == null)
            {
                _tableNine = languageService.CreateLanguageRegion();
                TableNine.ID = 9;
                TableNine.Name = "Table9";
                TableNine.IsSelected = false;
                TableNine.Font = "English_Gothic";
            }
            // ID 10 closes this group; Create20STables starts at 11.
            _tableTen =
                languageService.GetLanguageRegionsById(new System.Collections.Generic.List<int> {10}).FirstOrDefault();

            if (_tableTen == null)
            {
                _tableTen = languageService.CreateLanguageRegion();
                TableTen.ID = 10;
                TableTen.Name = "Table10";
                TableTen.IsSelected = false;
                TableTen.Font = "English_Gothic";
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Each property below returns its backing field and, on set, stores the value and raises
        /// PropertyChanged with its own name. The setter does not compare with the old value, so
        /// assigning the same region again still notifies, and null is accepted and stored.
        /// </summary>
        public ILanguageRegion TableEight
        {
            get => _tableEight;
            set
            {
                _tableEight = value;
                // The event name is a string literal and must equal the property name exactly, or
                // bindings to TableEight will not refresh.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableEight"));
            }
        }

        public ILanguageRegion TableEighteen
        {
            get => _tableEighteen;
            set
            {
                _tableEighteen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableEighteen"));
            }
        }

        public ILanguageRegion TableEleven
        {
            get => _tableEleven;
            set
            {
                _tableEleven = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableEleven"));
            }
        }

        /// <summary>
        /// Properties are ordered alphabetically by name, not by ID; TableFifteen holds the region
        /// for ID 15.
        /// </summary>
        public ILanguageRegion TableFifteen
        {
            get => _tableFifteen;
            set
            {
                _tableFifteen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableFifteen"));
            }
        }

        /// <summary>
        /// Slot for ID 1, the only slot whose name is not the spelled-out number.
        /// </summary>
        public ILanguageRegion TableFirst
        {
            get => _tableFirst;
            set
            {
                _tableFirst = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableFirst"));
            }
        }

        public ILanguageRegion TableFive
        {
            get => _tableFive;
            set
            {
                _tableFive = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableFive"));
            }
        }

        public ILanguageRegion TableFour
        {
            get => _tableFour;
            set
            {
                _tableFour = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableFour"));
            }
        }

        public ILanguageRegion TableFourteen
        {
            get => _tableFourteen;
            set
            {
                _tableFourteen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableFourteen"));
            }
        }

        public ILanguageRegion TableNine
        {
            get => _tableNine;
            set
            {
                _tableNine = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableNine"));
            }
        }

        /// <summary>
        /// Slot for ID 19, the one property in the 11 to 20 group that its fill step assigns
        /// through the setter.
        /// </summary>
        public ILanguageRegion TableNineteen
        {
            get => _tableNineteen;
            set
            {
                _tableNineteen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableNineteen"));
            }
        }

        public ILanguageRegion TableSeven
        {
            get => _tableSeven;
            set
            {
                _tableSeven = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableSeven"));
            }
        }

        public ILanguageRegion TableSeventeen
        {
            get => _tableSeventeen;
            set
            {
                _tableSeventeen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableSeventeen"));
            }
        }

        public ILanguageRegion TableSix
        {
            get => _tableSix;
            set
            {
                _tableSix = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableSix"));
            }
        }

        public ILanguageRegion TableSixteen
        {
            get => _tableSixteen;
            set
            {
                _tableSixteen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableSixteen"));
            }
        }

        public ILanguageRegion TableTen
        {
            get => _tableTen;
            set
            {
                _tableTen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTen"));
            }
        }

        public ILanguageRegion TableThirteen
        {
            get => _tableThirteen;
            set
            {
                _tableThirteen = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableThirteen"));
            }
        }

        public ILanguageRegion TableThirty
        {
            get => _tableThirty;
            set
            {
                _tableThirty = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableThirty"));
            }
        }

        public ILanguageRegion TableThirtyOne
        {
            get => _tableThirtyOne;
            set
            {
                _tableThirtyOne = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableThirtyOne"));
            }
        }

        public ILanguageRegion TableThirtyTwo
        {
            get => _tableThirtyTwo;
            set
            {
                _tableThirtyTwo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableThirtyTwo"));
            }
        }

        public ILanguageRegion TableThree
        {
            get => _tableThree;
            set
            {
                _tableThree = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableThree"));
            }
        }

        /// <summary>
        /// Reads and writes _tableTweleve but reports the change as "TableTwelve", matching this
        /// property's name.
        /// </summary>
        public ILanguageRegion TableTwelve
        {
            get => _tableTweleve;
            set
            {
                _tableTweleve = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwelve"));
            }
        }

        public ILanguageRegion TableTwenty
        {
            get => _tableTwenty;
            set
            {
                _tableTwenty = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwenty"));
            }
        }

        public ILanguageRegion TableTwentyEight
        {
            get => _tableTwentyEight;
            set
            {
                _tableTwentyEight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentyEight"));
            }
        }

        public ILanguageRegion TableTwentyFive
        {
            get => _tableTwentyFive;
            set
            {
                _tableTwentyFive = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentyFive"));
            }
        }

        public ILanguageRegion TableTwentyFour
        {
            get => _tableTwentyFour;
            set
            {
                _tableTwentyFour = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentyFour"));
            }
        }

        public ILanguageRegion TableTwentyNine
        {
            get => _tableTwentyNine;
            set
            {
                _tableTwentyNine = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentyNine"));
            }
        }

        /// <summary>
        /// Slot for ID 21; its fill step uses this property for lookup, test and creation alike.
        /// </summary>
        public ILanguageRegion TableTwentyOne
        {
            get => _tableTwentyOne;
            set
            {
                _tableTwentyOne = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentyOne"));
            }
        }

        public ILanguageRegion TableTwentySeven
        {
            get => _tableTwentySeven;
            set
            {
                _tableTwentySeven = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentySeven"));
            }
        }

        public ILanguageRegion TableTwentySix
        {
            get => _tableTwentySix;
            set
            {
                _tableTwentySix = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentySix"));
            }
        }

        public ILanguageRegion TableTwentyThree
        {
            get => _tableTwentyThree;
            set
            {
                _tableTwentyThree = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentyThree"));
            }
        }

        public ILanguageRegion TableTwentyTwo
        {
            get => _tableTwentyTwo;
            set
            {
                _tableTwentyTwo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwentyTwo"));
            }
        }

        /// <summary>
        /// Slot for ID 2. As with every property here, replacing the region swaps the whole object.
        /// Later changes made inside the region itself are not reported by this model.
        /// </summary>
        public ILanguageRegion TableTwo
        {
            get => _tableTwo;
            set
            {
                _tableTwo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TableTwo"));
            }
        }
        #endregion

        #region events

        /// <summary>
        /// Raised by each property setter with that property's name. It stays null until a view or
        /// other caller subscribes, which is why each raise uses the null-conditional call.
        /// Handlers run synchronously on the thread that performs the set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
