/*
 * Request body for creating an asset. The dates are typed as DateTime but are serialized only as
 * MM/dd/yyyy strings through Start and End, since JsonIgnore hides the DateTime properties from
 * Newtonsoft.
 */
using System;
using Newtonsoft.Json;


namespace ObsaDex.CloudServices.Api.Models.AssetService
{
    public class CreateAssetRequest
    {
        public string CollectionName { get; set; }
        public String Name { get; set; }
        public bool IsTextContent { get; set; }
        public string Start { 
            // The "/" in the format is the current culture's date separator, and an unset
            // StartDate formats as DateTime.MinValue.
            get{ return String.Format("{0:MM/dd/yyyy}",StartDate);}    
            // Parsed with the current culture; null throws ArgumentNullException and unreadable
            // text throws FormatException.
            set{ StartDate = System.DateTime.Parse(value);}
        }
        public string End { 
            get{ return String.Format("{0:MM/dd/yyyy}",EndDate);}    
            set{ EndDate = System.DateTime.Parse(value);}
        }
        [JsonIgnore]
        public DateTime StartDate { get; set; }
        [JsonIgnore]
        public DateTime EndDate { get; set; }
        public string Content { get; set; }
    }
}
