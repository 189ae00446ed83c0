// Stand-in for the chat client's Android side (CRMChat.ClientRocket.Chat.DroidChat): no chat
// server is reached here; starting it is logged.
using Android.Content;

namespace CRMChat.ClientRocket.Chat
{
    public static class DroidChat
    {
        /// <summary>The service the chat runs in.</summary>
        public static Context ContextoService { get; set; }

        public static void IniciandoChat()
        {
            Android.Util.Log.Info("CRMChat", "chat iniciado (sem servidor de chat)");
        }

        /// <summary>Checks the chat from the start screens; without a server there is nothing to show.</summary>
        public static void VerificaChatSplashScrean()
        {
            Android.Util.Log.Info("CRMChat", "verificação do chat (sem servidor de chat)");
        }
    }
}
