/*
 * Loads notifications from the notification service and converts each one into a KeiObject with
 * the entity "notificatie" and an empty identification. One overload selects by start date and
 * starting sequence number, the other by a list of sequence numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _selraLio;
using _calviTra.Kei.NotificatieService;
using _calviTra.Services;

namespace _calviTra.Objects.Notification
{
    public class Notification : KeiServiceDictionary<Notificatie>
    {
        public Notification(Notificatie source)
        {
            Original = source;
        }

        public new static List<KeiObject> GetNotifications(DateTime? startDateFrom, int? sequenceNumberFrom, int pkioId, string tracePath, string serviceId = "",
             Dictionary<string, object> sjablonen = null)
        {
            // ToList forces the lazy Select, so every notification is converted before the method
            // returns.
            var notificationList = NotificationService.GetService(serviceId, tracePath).GetAllNotifications(startDateFrom, sequenceNumberFrom).Select(x =>
                new Notification(x).FromService("notificatie", pkioId, "", tracePath, serviceId));
            return notificationList.ToList();
        }

        public new static List<KeiObject> GetNotifications(List<int> sequenceNumbers, int pkioId, string tracePath, string serviceId = "", 
            Dictionary<string, object> sjablonen = null)
        {
            var notificationList = NotificationService.GetService(serviceId, tracePath).GetNotifications(sequenceNumbers).Select(x => new Notification(x)
                .FromService("notificatie", pkioId, "", tracePath, serviceId));
            return notificationList.ToList();
        }
    }
}
