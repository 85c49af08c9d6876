/*
 * Token response read with Newtonsoft.Json. Each JsonProperty maps a JSON key to a property, so
 * the C# names may differ from the wire names.
 */
using Newtonsoft.Json;
using System;

namespace AutoServicio.Models
{
    public class TokenResponse
    {
        [JsonProperty(PropertyName = "token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }

        /// <summary>
        /// "exp" is read as a long and is kept apart from ExpiresIn, which comes from "expires_in"
        /// as an int.
        /// </summary>
        [JsonProperty(PropertyName = "exp")]
        public long ExpireSecond { get; set; }

        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Keys that start with a dot are not valid identifiers, so they can reach these properties
        /// only through the attribute mapping.
        /// </summary>
        [JsonProperty(PropertyName = ".issued")]
        public DateTime Issued { get; set; }

        [JsonProperty(PropertyName = ".expires")]
        public DateTime Expires { get; set; }

        /// <summary>
        /// Filled when the response carries an error description instead of a token.
        /// </summary>
        [JsonProperty(PropertyName = "error_description")]
        public string ErrorDescription { get; set; }

        [JsonProperty(PropertyName = "CustomerId")]
        public int CustomerId { get; set; }

        [JsonProperty(PropertyName = "PersonId")]
        public int PersonId { get; set; }

        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "EmailConfirmed")]
        public bool EmailConfirmed { get; set; }

        [JsonProperty(PropertyName = "CustomerName")]
        public string CustomerName { get; set; }

        [JsonProperty(PropertyName = "Phone")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }
    }
}
