using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The spending limits of a trip expense: each user it is charged to (each share's user, or
    /// the trip's user when it is not split) may not go beyond the daily limit of the expense type
    /// (or the exception in force for that day) nor its monthly limit, counting what is stored,
    /// the trip's other expenses as keyed and this one.
    /// </summary>
    public class DespesaViagemBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public DespesaViagemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        private static decimal ValorDoUsuario(Despesaviagem Despesa, long IDUsuario, long IDUsuarioViagem)
        {
            if (Despesa.Rateios != null && Despesa.Rateios.Count > 0)
                return Despesa.Rateios.Where(x => x.idusuario == IDUsuario).Sum(x => x.Valorrateio);
            return IDUsuario == IDUsuarioViagem ? Despesa.Valor : 0;
        }

        /// <summary>
        /// True when the expense keeps every user within the limits; otherwise false with the
        /// reason in Mensagem.
        /// </summary>
        public bool ValidaDespesa(long IDUsuario, Despesaviagem Despesa, List<Despesaviagem> OutrasDespesas, ref string Mensagem)
        {
            OutrasDespesas = OutrasDespesas ?? new List<Despesaviagem>();
            DateTime Data = (Despesa.Data ?? Contexto.Instance.DataHoraAtual).Date;
            var Desconsiderar = new HashSet<long>(OutrasDespesas.Select(x => x.iddespesaviagem).Append(Despesa.iddespesaviagem).Where(x => x > 0));
            var Usuarios = Despesa.Rateios != null && Despesa.Rateios.Count > 0
                ? Despesa.Rateios.Select(x => x.idusuario).Distinct().ToList()
                : new List<long> { IDUsuario };

            var DespesaViagemDAO = new DespesaViagemDAO(TransactionDB, Controller);
            var UsuarioDespesaDAO = new UsuarioDespesaDAO(TransactionDB, Controller);
            var ExcecaoDeDespesaDAO = new ExcecaoDeDespesaDAO(TransactionDB, Controller);
            var MesmaDespesa = OutrasDespesas.Where(x => x.iddespesa == Despesa.iddespesa && x.Data.HasValue).ToList();

            foreach (long Usuario in Usuarios)
            {
                decimal Valor = ValorDoUsuario(Despesa, Usuario, IDUsuario);

                decimal? LimiteDiario = ExcecaoDeDespesaDAO.GetPorIDUsuarioEDespesa(Usuario, Despesa.iddespesa, Data)?.Valor
                    ?? UsuarioDespesaDAO.GetLimiteDeGastoDiarioPorUsuarioEDespesa(Usuario, Despesa.iddespesa);
                if (LimiteDiario > 0)
                {
                    decimal GastoDia = (DespesaViagemDAO.GetGastoDiarioPorUsuarioEDespesa(Usuario, Despesa.iddespesa, Data, Desconsiderar) ?? 0)
                        + MesmaDespesa.Where(x => x.Data.Value.Date == Data).Sum(x => ValorDoUsuario(x, Usuario, IDUsuario))
                        + Valor;
                    if (GastoDia > LimiteDiario)
                    {
                        Mensagem = $"O gasto do dia {Data:dd/MM/yyyy} com esta despesa ({GastoDia:N2}) ultrapassa o limite diário de {LimiteDiario:N2}.";
                        return false;
                    }
                }

                decimal? LimiteMensal = UsuarioDespesaDAO.GetLimiteDeGastoMensalPorUsuarioEDespesa(Usuario, Despesa.iddespesa);
                if (LimiteMensal > 0)
                {
                    decimal GastoMes = (DespesaViagemDAO.GetGastoMensalPorUsuarioEDespesa(Usuario, Despesa.iddespesa, Data, Desconsiderar) ?? 0)
                        + MesmaDespesa.Where(x => x.Data.Value.Year == Data.Year && x.Data.Value.Month == Data.Month).Sum(x => ValorDoUsuario(x, Usuario, IDUsuario))
                        + Valor;
                    if (GastoMes > LimiteMensal)
                    {
                        Mensagem = $"O gasto do mês {Data:MM/yyyy} com esta despesa ({GastoMes:N2}) ultrapassa o limite mensal de {LimiteMensal:N2}.";
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
