// Stand-in for the chat client's start state (DDPClient.ClientRocketStart): no chat server is
// reached here, so the conversation list stays as the app sets it.
using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace DDPClient
{
    public static class ClientRocketStart
    {
        /// <summary>The user's chat conversations with their unread counts.</summary>
        public static List<AtendimentoViaChatConversa> ListAtendimentoViaChatConversa { get; set; } = new List<AtendimentoViaChatConversa>();

        /// <summary>Set when a message arrived that the main menu should show.</summary>
        public static bool NotificarTelaInicial { get; set; }
    }
}
