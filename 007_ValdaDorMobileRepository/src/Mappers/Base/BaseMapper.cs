using ValdaDor.Mobile.Platform.Models.PlatformModels.Enums;
using ValdaDor.Mobile.Platform.Models.PlatformModels.Results;
using System;

namespace ValdaDor.Mobile.Repository.Mappers.Base
{
    /// <summary>
    /// Static factories for the standard result shapes. Success builders set only the success flag,
    /// the message and any value; failure builders also carry the failure type and the optional
    /// causing exception.
    /// </summary>
    public class BaseMapper
    {
        // New, preferred way to return generic successful results  
        public static ResultBase GenericResultToSuccess(string userMessage = "")
        {
            var toReturn = new ResultBase(true, false, userMessage: userMessage);
            return toReturn;
        }

        // New, preferred way to return generic result failed results  
        public static ResultBase GenericResultToFailure(FailureType failureType, Exception exception = null, 
                string userMessage = "")
        {
            // The second false is passed positionally; its meaning is set by the ResultBase
            // constructor.
            var result = new ResultBase(false, false, userMessage, failureType, exception);
            return result;
        }

        // New, preferred way to return generic primitive int results  
        public static ResultPrimitive<int> GenericIntResultToSuccess(int id, string userMessage = "")
        {
            var toReturn = new ResultPrimitive<int>(isSuccess: true, hasCachedData: false, data: id, userMessage: userMessage);
            return toReturn;
        }

        // New, preferred way to return primitive int failed results  
        public static ResultPrimitive<int> GenericIntResultToFailure(FailureType failureType, Exception exception = null, 
                string userMessage = "")
        {
            // Failures fill the value with 0, so a caller must check the success flag rather than
            // the value, since 0 may also be a valid id.
            var result = new ResultPrimitive<int>(false, false, 0, userMessage, failureType, exception);
            return result;
        }

        // New, preferred way to return primitive string results  
        public static ResultString GenericStringResultToSuccess(string value, string userMessage = "")
        {
            ResultString toReturn = new ResultString(true, false, userMessage: userMessage, data: value);
            return toReturn;
        }

        // New, preferred way to return primitive string failed results  
        public static ResultString GenericStringResultToFailure(FailureType failureType, Exception exception = null, 
                string userMessage = "")
        {
            // The value is the empty string on failure, never null, so callers can read it without
            // a null check.
            var result = new ResultString(false, false, "", userMessage, failureType, exception);
            return result;
        }
    }
}
