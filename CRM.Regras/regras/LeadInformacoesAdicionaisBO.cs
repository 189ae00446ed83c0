using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.enums;
using System;
using System.Globalization;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over LeadInformacoesAdicionais (a lead's extra fields), through LeadInformacoesAdicionaisDAO.
    /// </summary>
    public partial class LeadInformacoesAdicionaisBO
    {
        private readonly LeadInformacoesAdicionaisDAO LeadInformacoesAdicionaisDAO;

        public LeadInformacoesAdicionaisBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            LeadInformacoesAdicionaisDAO = new LeadInformacoesAdicionaisDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The stored text of an extra field as the value of its type: a date (stored as
        /// dd/MM/yyyy HH:mm:ss), a whole number or a decimal; text otherwise. An empty value, or one
        /// that does not read as its type, comes back as an empty string.
        /// </summary>
        public object TratarValor(string Valor, TipoInformacaoAdicionalLeadEnum Tipo)
        {
            if (string.IsNullOrWhiteSpace(Valor))
                return string.Empty;
            switch (Tipo)
            {
                case TipoInformacaoAdicionalLeadEnum.Data:
                    if (DateTime.TryParseExact(Valor, new[] { "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var data)
                        || DateTime.TryParse(Valor, out data))
                        return data;
                    return string.Empty;
                case TipoInformacaoAdicionalLeadEnum.Numero:
                    return long.TryParse(Valor, NumberStyles.Integer, CultureInfo.CurrentCulture, out var numero) ? (object)numero : string.Empty;
                case TipoInformacaoAdicionalLeadEnum.Decimal:
                    return decimal.TryParse(Valor, NumberStyles.Number, CultureInfo.CurrentCulture, out var valor) ? (object)valor : string.Empty;
                default:
                    return Valor;
            }
        }
    }
}
