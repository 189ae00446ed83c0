using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVMoeda: the reads and writes the screens make, through PVMoedaDAO.
    /// </summary>
    public partial class PVMoedaBO
    {
        private readonly PVMoedaDAO PVMoedaDAO;

        public PVMoedaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVMoedaDAO = new PVMoedaDAO(TransactionDB, Controller);
        }

        public Entidades.entidades.PVMoeda Get(long IDPVMoeda)
        {
            return PVMoedaDAO.Get(IDPVMoeda);
        }

        public System.Threading.Tasks.Task<Entidades.entidades.PVMoeda> GetAsync(long IDPVMoeda)
        {
            return PVMoedaDAO.GetAsync(IDPVMoeda);
        }

        public System.Threading.Tasks.Task<List<Entidades.entidades.PVMoeda>> GetListAtivasAsync()
        {
            return PVMoedaDAO.GetListAtivasAsync();
        }

        /// <summary>
        /// The money format of a currency: its symbol (left out when comSimbolo is false), decimal
        /// and group separators (',' and '.' when not given), two decimals, and the symbol before
        /// the value unless its prefix position is 's' (after).
        /// </summary>
        public System.Globalization.NumberFormatInfo GetNumberFormatterPv(long IDPVMoeda, bool comSimbolo)
        {
            var moeda = PVMoedaDAO.Get(IDPVMoeda);
            var formato = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
            var separadorDecimal = string.IsNullOrEmpty(moeda?.SimboloDecimal) ? "," : moeda.SimboloDecimal;
            var separadorMilhar = string.IsNullOrEmpty(moeda?.SimboloAgrupamento) ? "." : moeda.SimboloAgrupamento;
            formato.CurrencySymbol = comSimbolo ? (moeda?.Simbolo ?? string.Empty) : string.Empty;
            formato.CurrencyDecimalSeparator = formato.NumberDecimalSeparator = separadorDecimal;
            formato.CurrencyGroupSeparator = formato.NumberGroupSeparator = separadorMilhar;
            formato.CurrencyDecimalDigits = 2;
            var depois = string.Equals(moeda?.Posicaoprefixo, "s", StringComparison.OrdinalIgnoreCase);
            formato.CurrencyPositivePattern = depois ? 3 : 2;
            formato.CurrencyNegativePattern = depois ? 8 : 9;
            return formato;
        }

        /// <summary>The currency symbol of the order (empty when its currency is unknown).</summary>
        public string GetSimbolo(Entidades.entidades.PVPedido PVPedido)
        {
            if (PVPedido == null)
                return string.Empty;
            return PVMoedaDAO.Get(PVPedido.IDPVMoeda)?.Simbolo ?? string.Empty;
        }
    }
}
