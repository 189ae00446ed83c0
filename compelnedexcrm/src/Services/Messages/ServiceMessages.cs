using System;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace com.pelnedex.crm.Services.Messages
{
    /// <summary>
    /// Settings of the location capture service: the capture interval, the working hours and the
    /// lunch break in which nothing is captured, the user and the API that receives the points.
    /// Travels as JSON in the service intent's "parameters" extra.
    /// </summary>
    public class ConfigServiceMessage : ValueChangedMessage<string>
    {
        public ConfigServiceMessage(string value) : base(value) { }

        public TimeSpan Interval { get; set; }
        public TimeSpan BeginCapture { get; set; }
        public TimeSpan LunchStartTime { get; set; }
        public TimeSpan LunchEndTime { get; set; }
        public TimeSpan EndCapture { get; set; }
        public long IDUsuario { get; set; }
        public string APIUrl { get; set; }
    }

    public class StartServiceMessage : ValueChangedMessage<string>
    {
        public StartServiceMessage(string value) : base(value) { }
    }

    public class StopServiceMessage : ValueChangedMessage<string>
    {
        public StopServiceMessage(string value) : base(value) { }
    }

    /// <summary>A point the service captured.</summary>
    public class LocationMessage
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
    }

    /// <summary>A capture or send that failed.</summary>
    public class LocationErrorMessage
    {
        public Exception Erro { get; set; }
    }

    public class InformationMessage
    {
        public InformationMessage(string message) { Message = message; }

        public string Message { get; }
    }
}
