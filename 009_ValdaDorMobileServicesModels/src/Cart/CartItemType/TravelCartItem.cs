/*
 * Base travel cart item with confirmation and order numbers, a description, the travel system,
 * missed-savings and policy-breach reasons, locality, an order timestamp and comments. Its
 * attachments are typed as travel attachment details.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ValdaDor.Mobile.Services.Models.Attachment;
using ValdaDor.Mobile.Services.Models.Cart.Base;
using ValdaDor.Mobile.Services.Models.Comments;
using ValdaDor.Mobile.Services.Models.Enums;
using ValdaDor.Mobile.Services.Models.Travel.Shared;

namespace ValdaDor.Mobile.Services.Models.Cart.CartItemType
{
    /// <summary>
    /// When deserialized through Json.NET, the value at Sector.Type chooses the concrete class. Air
    /// and Charter both give AirCartItem, Hotel gives HotelCartItem, Car gives CarCartItem, and
    /// Transfer gives TransferCartItem.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), "Sector.Type")]
    [JsonSubtypes.KnownSubType(typeof(AirCartItem), SectorType.Air)]
    [JsonSubtypes.KnownSubType(typeof(AirCartItem), SectorType.Charter)]
    [JsonSubtypes.KnownSubType(typeof(HotelCartItem), SectorType.Hotel)]
    [JsonSubtypes.KnownSubType(typeof(CarCartItem), SectorType.Car)]
    [JsonSubtypes.KnownSubType(typeof(TransferCartItem), SectorType.Transfer)]
    public class TravelCartItem : CartItem<FileTravelAttachmentDetail>
    {
        public string ConfirmationNumber { get; set; }
        public string Description { get; set; }
        public TravelSystem System { get; set; }
        public Comment MissedSavingsReason { get; set; }
        public Comment PolicyBreachReason { get; set; }
        public Locality Locality { get; set; }
        public string OrderNumber { get; set; }
        public DateTime? OrderTimeStamp { get; set; }
        public List<Comment> Comments { get; set; } = new List<Comment>();
    }
}
