using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Notice of fertilizer orders generated on the device: one e-mail, queued in the EMAIL
    /// outbox that the sync uploads, to every address the fertilizer e-mail setup
    /// (EMAILFERTILIZANTES, by region of the branch) names for the user's branch.
    /// </summary>
    public class EmailFertilizantesBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public EmailFertilizantesBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// Queues the notice of the given orders; nothing when there are no orders or the branch
        /// has no recipients.
        /// </summary>
        public async Task EnviarEmailsAsync(List<long> IDPedidos)
        {
            if (IDPedidos == null || IDPedidos.Count == 0)
                return;

            var Destinatarios = (await new EmailFertilizantesDAO(TransactionDB, Controller)
                    .GetListUsuariosQueDevemReceberEmailDeFertilizantesPorFilialAsync(Contexto.Instance.IDFilial))
                .SelectMany(d => new[] { d.Email, d.EmailUsuarios })
                .Where(e => !string.IsNullOrWhiteSpace(e))
                .Select(e => e.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (Destinatarios.Count == 0)
                return;

            var PedidoDAO = new PedidoDAO(TransactionDB, Controller);
            var Texto = new StringBuilder();
            Texto.AppendLine("Pedidos de fertilizantes gerados:");
            foreach (var IDPedido in IDPedidos)
            {
                var Pedido = await PedidoDAO.GetAsync(IDPedido);
                Texto.AppendLine($"- Pedido {(string.IsNullOrWhiteSpace(Pedido?.Codigo) ? IDPedido.ToString() : Pedido.Codigo)}" +
                                 (Pedido?.DataCadastro != null ? $" de {Pedido.DataCadastro.Value:dd/MM/yyyy HH:mm}" : ""));
            }

            var Assunto = IDPedidos.Count == 1 ? "Pedido de fertilizantes gerado" : "Pedidos de fertilizantes gerados";
            new EmailDAO(TransactionDB, Controller ?? DralaTraController.Instance).Salvar(new Email
            {
                Assunto = Assunto,
                Titulo = Assunto,
                Mensagem = Texto.ToString().TrimEnd(),
                EmailDestinatario = string.Join(";", Destinatarios),
                DataHora = Contexto.Instance?.DataHoraAtual ?? DateTime.Now
            });
        }
    }
}
