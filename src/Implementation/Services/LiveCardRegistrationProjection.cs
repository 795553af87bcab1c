/*
 * Holds a card's registration data: its id, change counter, card and registration ids, and a hash
 * of the card information.
 */
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class LiveCardRegistrationProjection:ILiveCardRegistrationProjection
    {
        public int Id { get; set; }
        public byte[] ChangeCtr { get; set; }
        public int CardId { get; set; }
        public int RegistrationId { get; set; }
        public int CardInfoHash { get; set; }
    }
}
