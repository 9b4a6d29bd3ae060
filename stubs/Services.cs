// Stand-ins for the app store's purchase of the full game and for the sharing service. Both
// answer no; only a test's own call sets them to answer yes.
using System;

namespace Taps.Services
{
    public class PurchaseService
    {
        public static readonly PurchaseService Instance = new PurchaseService();

        public bool answersPaid;

        public void BuyPaidVersion(Action<bool> callback)
        {
            Console.WriteLine("[Store] Purchase " + (answersPaid ? "made" : "not made"));
            callback(answersPaid);
        }
    }

    public class SocialService
    {
        readonly string appLink;

        public bool answersShared;

        public SocialService(string appLink)
        {
            this.appLink = appLink;
        }

        public void ShareFacebook(Action<bool> callback)
        {
            Console.WriteLine("[Sharing] Share " + appLink + (answersShared ? ": shared" : ": not shared"));
            callback(answersShared);
        }

        public void InviteFacebook(Action<bool> callback)
        {
            Console.WriteLine("[Sharing] Invite friends to " + appLink + (answersShared ? ": invited" : ": not invited"));
            callback(answersShared);
        }
    }
}
