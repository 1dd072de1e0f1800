/*
 * Holds one contact record as private strings: a customer number, home and business phone and
 * address, company name and personal names. Each property setter stores its value and then calls
 * Changed with the property's name, which raises PropertyChanged so subscribers learn of every
 * edit. Setters do not compare old and new values, so assigning an unchanged value still raises
 * the event. The email addresses sit apart in the key struct field, which raises no notification
 * when written.
 */
using System.ComponentModel;

namespace QuadaRix.Outlook
{
    public class ClassOutlookSatz : INotifyPropertyChanged
    {
        /// <summary>
        /// A public field rather than a property, so assigning it or any of its members never
        /// raises PropertyChanged. Because s_key is a struct, copying key into a local and editing
        /// the copy leaves this record unchanged.
        /// </summary>
        public s_key key;
        private string kdNr;
        private string homeTelephoneNumber;
        private string homeAddressPostalCode;
        private string homeAddressStreet;
        private string homeAddressCity;
        private string businessTelephoneNumber;
        private string businessAddressPostalCode;
        private string businessAddressStreet;
        private string businessAddressCity;
        private string companyName;
        private string firstName;
        private string middleName;
        private string lastName;

        /// <summary>
        /// Stays null until a listener subscribes, which is why Changed tests it before raising.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string KdNr
        {
            get
            {
                return kdNr;
            }
            set
            {
                kdNr = value;
                // The string must match the property name exactly, since listeners look up the
                // changed property by this name; renaming a property without updating its string
                // breaks that lookup.
                Changed("KdNr");
            }
        }

        /// <summary>
        /// Home fields (phone, postal code, street, city) follow the same store-then-notify pattern
        /// as KdNr.
        /// </summary>
        public string HomeTelephoneNumber
        {
            get
            {
                return homeTelephoneNumber;
            }
            set
            {
                homeTelephoneNumber = value;
                Changed("HomeTelephoneNumber");
            }
        }

        public string HomeAddressPostalCode
        {
            get
            {
                return homeAddressPostalCode;
            }
            set
            {
                homeAddressPostalCode = value;
                Changed("HomeAddressPostalCode");
            }
        }

        public string HomeAddressStreet
        {
            get
            {
                return homeAddressStreet;
            }
            set
            {
                homeAddressStreet = value;
                Changed("HomeAddressStreet");
            }
        }

        public string HomeAddressCity
        {
            get
            {
                return homeAddressCity;
            }
            set
            {
                homeAddressCity = value;
                Changed("HomeAddressCity");
            }
        }

        /// <summary>
        /// Business fields mirror the home group one to one, each raising its own property name.
        /// </summary>
        public string BusinessTelephoneNumber 
        {
            get
            {
                return businessTelephoneNumber;
            }
            set
            {
                businessTelephoneNumber = value;
                Changed("BusinessTelephoneNumber");
            }
        }

        public string BusinessAddressPostalCode
        {
            get
            {
                return businessAddressPostalCode;
            }
            set
            {
                businessAddressPostalCode = value;
                Changed("BusinessAddressPostalCode");
            }
        }

        public string BusinessAddressStreet
        {
            get
            {
                return businessAddressStreet;
            }
            set
            {
                businessAddressStreet = value;
                Changed("BusinessAddressStreet");
            }
        }

        public string BusinessAddressCity 
        {
            get
            {
                return businessAddressCity;
            }
            set
            {
                businessAddressCity = value;
                Changed("BusinessAddressCity");
            }
         }

        /// <summary>
        /// Name fields are independent strings; nothing here combines them or checks that any is
        /// set.
        /// </summary>
        public string CompanyName 
        {
            get
            {
                return companyName;
            }
            set
            {
                companyName = value;
                Changed("CompanyName");
            }
        }

        public string FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;
                Changed("FirstName");
            }
        }

        public string MiddleName
        {
            get
            {
                return middleName;
            }
            set
            {
                middleName = value;
                Changed("MiddleName");
            }
        }

        public string LastName 
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
                Changed("LastName");
            }
        }

        /// <summary>
        /// Sends this record as sender and wraps the name in PropertyChangedEventArgs; with no
        /// subscribers it does nothing.
        /// </summary>
        private void Changed(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Value type grouping three email address strings, each null until assigned.
        /// </summary>
        public struct s_key
        {
            public string email1Address;
            public string email2Address;
            public string email3Address;
        }
    }
}
