using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over MetaPorIndicador: the reads and writes the screens make, through MetaPorIndicadorDAO.
    /// </summary>
    public partial class MetaPorIndicadorBO
    {
        private readonly MetaPorIndicadorDAO MetaPorIndicadorDAO;

        public MetaPorIndicadorBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MetaPorIndicadorDAO = new MetaPorIndicadorDAO(TransactionDB, Controller);
        }

        public MetaPorIndicador VerificaMetaKPI(IndicadorMeta IndicadorMeta, List<PlanejamentoMeta> planejamentoMeta, RegraParceiroMetrica regraParceiroMetrica, IndicadorMetrica indicadorMetrica, FormatoMeta formatoMeta, TipoMeta tipoMeta,long IDFilial = -1)
        {
            return MetaPorIndicadorDAO.VerificaMetaKPI(IndicadorMeta, planejamentoMeta, regraParceiroMetrica, indicadorMetrica, formatoMeta, tipoMeta, IDFilial);
        }
    }
}
