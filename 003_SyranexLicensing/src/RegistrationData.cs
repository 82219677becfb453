namespace Syranex.Licensing
{
    /// <summary>
    /// User registration data for activating a license with Protection Plus
    /// </summary>
    public class RegistrationData
    {
        /// <summary>
        /// Gets the company name of the user
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Gets the first name of the user
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets the last name of the user
        /// </summary>
        public string LastName { get; set; }
        
        /// <summary>
        /// Gets the address line 1 of the user
        /// </summary>
        public string Address1 { get; set; }

        /// <summary>
        /// Gets the address line 2 of the user.
        /// </summary>
        public string Address2 { get; set; }

        /// <summary>
        /// Gets the city name associated with the user
        /// </summary>
        public string City { get; set; }
        
        /// <summary>
        /// Gets the state associated with the user
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets the postal code of the user
        /// </summary>
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets the country of the user
        /// </summary>
        public string Country { get; set; }
        
        /// <summary>
        /// Gets the phone number of the user
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Gets the fax number of the user
        /// </summary>
        public string Fax { get; set; }

        /// <summary>
        /// Gets the email address of the user
        /// </summary>
        public string Email { get; set; }
    }
}
