/*
 * Wraps message-service data as KeiObjects and sends new messages. A Message holds a
 * BerichtDetail: FromService turns it into a dictionary under the entity "bericht" and replaces
 * "bijlagen" with a list of attachment dictionaries. FindMessages first searches by the object a
 * message belongs to and then loads each hit through GetMessage. SendMessage passes the fields of
 * Original to the service and writes the returned identification back into Original.
 * MessageAttachment exposes a BerichtBijlage through properties that read and write its fields
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _selraLio;
using _elmeVik;
using System.ServiceModel;
using _calviTra.Services;
using _calviTra.Kei.BerichtService;

namespace _calviTra.Objects.Message
{
    public class Message : KeiServiceDictionary<BerichtDetail>
    {
        public Message(BerichtDetail berichtDetail)
        {
            Original = berichtDetail;
        }

        public override KeiObject FromService(string entity, int pkioId, string identification, string tracePath, string serviceId = "", string ignore = "")
        {
            // Original must be set, because its Bijlagen property is read without a null check.
            var result = base.FromService(entity, pkioId, identification, tracePath, serviceId, "bijlagen");
            if (Original.Bijlagen != null)
            {
                var datalist = new List<Dictionary<string, object>>();

                foreach (var item in Original.Bijlagen)
                {
                    // Here the attachment content is stored as the raw byte array, not as the
                    // Base64 string that FormDetails produces.
                    var data = new Dictionary<string, object>
                    {
                        { "beschrijving", item.Beschrijving },
                        { "bijlage", item.Bijlage.Inhoud },
                        { "volgnummer", item.Volgnummer },
                        { "contexttype", item.Bijlage.ContentType }
                    };
                    datalist.Add(data);
                }

                result.Data.Set("bijlagen", datalist);
            }
            else
            {
                // The "bijlagen" key is always present; it is null when the message has no
                // attachments.
                result.Data.Set("bijlagen", null);
            }
            return result;
        }

        public static List<KeiObject> FindMessages(BelongsTo belongsTo, int pkioId, string tracePath, string serviceId = "")
        {
            // The object type is mapped by name, so belongsTo.ObjectType's text must match a
            // SoortObject member exactly, or Enum.Parse throws ArgumentException.
            var objectIdentificatieEnType = new ObjectIdentificatieEnType
            {
                Identificatie = belongsTo.ID,
                Type = (SoortObject)Enum.Parse(typeof(SoortObject), belongsTo.ObjectType.ToString())
            };

            // Costs one search call plus one GetMessage call for each message found.
            return MessageService.GetService(serviceId, tracePath).FindMessages(objectIdentificatieEnType).Select(b => GetMessage(b.Identificatie, pkioId, tracePath, serviceId)).ToList();
        }

        public static KeiObject GetMessage(string id, int pkioId, string tracePath, string serviceId = "")
        {
            return new Message(MessageService.GetService(serviceId, tracePath).GetMessage(id)).FromService("bericht", pkioId, id, tracePath, serviceId);
        }

        public string SendMessage(out string jSon, string tracePath, string serviceId = "")
        {
            // The service returns the new message's identification, which overwrites
            // Original.Identificatie. A message with no reply target passes null through the
            // null-conditional operator.
            Original.Identificatie = MessageService.GetService(serviceId, tracePath).SendMessage(
                Original.Auteur,
                Original.Onderwerp,
                Original.Inhoud,
                new ObjectIdentificatieEnType { Identificatie = Original.BehoortBij.Identificatie, Type = Original.BehoortBij.Type },
                Original.InAntwoordOp?.Identificatie,
                Original.IndicatieSpoed,
                Original.IndicatieVertrouwelijk,
                Original.Bijlagen,
                out jSon);

            return Original.Identificatie;
        }
    }

    public class MessageAttachment : KeiServiceDictionary<BerichtBijlage>
    {
        public int Sequence 
        {
            get { return Original.Volgnummer; }
            set { Original.Volgnummer = value; }
        }

        public string Description
        {
            get { return Original.Beschrijving; }
            set { Original.Beschrijving = value; }
        }

        public string ContentType
        {
            get { return Original.Bijlage.ContentType.ToString(); }
            // The setter parses the name case-sensitively, so an unknown MIME type name throws
            // ArgumentException.
            set { Original.Bijlage.ContentType = (SoortMimeType)Enum.Parse(typeof(SoortMimeType), value); }
        }

        public byte[] Content
        {
            get { return Original.Bijlage.Inhoud; }
            set { Original.Bijlage.Inhoud = value; }
        }

        /// <summary>
        /// Creates Original and its Bijlage when they are missing, so that the property accessors
        /// can dereference them without a null check.
        /// </summary>
        public MessageAttachment()
        {
            if (Original == null) Original = new BerichtBijlage();
            if (Original.Bijlage == null) Original.Bijlage = new Bijlage();
        }
    }
}
