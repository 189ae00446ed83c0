/*
 * Reads PVTipoDocumentoCobranca rows through the AbstractDAO base. Each call builds SQL on a new
 * ISQLQuery from Contexto.Util, bound to the DAO's TransactionDB and disposed when the call ends.
 * The sync and async versions of Get and GetList share private preparers, so both run the same SQL
 * and differ only in the Open call. The detail queries join the user and bank tables to add
 * display columns, while the selector, order and payment-condition queries return only persistable
 * columns. Nothing here writes; isOperacaoSalvar only checks whether a row with the entity's key
 * is already stored.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PVTipoDocumentoCobrancaDAO : AbstractDAO<PVTipoDocumentoCobranca>
    {

        public PVTipoDocumentoCobrancaDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns true when Get finds no stored row for the entity's IDPVTipoDocumentoCobranca. It
        /// runs the full detail query, joins included, just to test existence, and relies on
        /// OpenFirstOrDefault giving null when nothing matches.
        /// </summary>
        public bool isOperacaoSalvar(PVTipoDocumentoCobranca PVTipoDocumentoCobranca)
        {
            PVTipoDocumentoCobranca eExistente = Get(PVTipoDocumentoCobranca.IDPVTipoDocumentoCobranca);
            return eExistente == null;
        }

        public PVTipoDocumentoCobranca Get(Int64 IDPVTipoDocumentoCobranca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(IDPVTipoDocumentoCobranca, oSQL);
                return oSQL.OpenFirstOrDefault<PVTipoDocumentoCobranca>();
            }
        }
        /// <summary>
        /// Returns the document type referenced by the given order, with persistable columns only
        /// and no display columns.
        /// </summary>
        public PVTipoDocumentoCobranca GetByIDPVPedido(Int64 IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The WHERE on PV.IDPVPEDIDO discards type rows with no matching order, so this
                // LEFT JOIN behaves as an inner join. The result is null when the order does not
                // exist or references no type.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PTDC") + @"
                                FROM PVTIPODOCUMENTOCOBRANCA PTDC
                                LEFT JOIN PVPEDIDO PV ON PV.IDPVTIPODOCUMENTOCOBRANCA = PTDC.IDPVTIPODOCUMENTOCOBRANCA
                                WHERE PV.IDPVPEDIDO = @IDPVPEDIDO";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return oSQL.OpenFirstOrDefault<PVTipoDocumentoCobranca>();
            }
        }

        /// <summary>
        /// Async twin of Get; it shares PreparaSQLGet, so both always run identical SQL.
        /// </summary>
        public async System.Threading.Tasks.Task<PVTipoDocumentoCobranca> GetAsync(Int64 IDPVTipoDocumentoCobranca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(IDPVTipoDocumentoCobranca, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<PVTipoDocumentoCobranca>();
            }
        }

        /// <summary>
        /// Builds the single-row detail query. The CASE columns turn 1 and 0 into 'Sim' and 'Não'
        /// and give NULL for any other value. The bank is shown as code and description joined by '
        /// - '. The LEFT JOINs keep the type row when the creating user or the bank is missing,
        /// leaving those display columns null.
        /// </summary>
        private void PreparaSQLGet(long IDPVTipoDocumentoCobranca, ISQLQuery oSQL) {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PTDC") + @",
                                 CASE WHEN PTDC.ATIVO = 1 THEN 'Sim' WHEN PTDC.ATIVO = 0 THEN 'Não' END AS ATIVODESCRICAO,
                                 CASE WHEN PTDC.INSERIRDADOSBANCARIOS = 1 THEN 'Sim' WHEN PTDC.INSERIRDADOSBANCARIOS = 0 THEN 'Não' END AS INSERIRDADOSBANCARIOSDESCRICAO,
                                 BC.CODIGO ||' - '|| BC.DESCRICAO AS BANCOCOOPERATIVADESCRICAO,
                                 U.NOME AS NOMEUSUARIO
                            FROM PVTIPODOCUMENTOCOBRANCA PTDC
                            LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDC.IDUSUARIOCADASTRO
                            LEFT JOIN BANCOCOOPERATIVA BC ON BC.IDBANCOCOOPERATIVA = PTDC.IDBANCOCOOPERATIVA
                           WHERE PTDC.IDPVTIPODOCUMENTOCOBRANCA = @IDPVTIPODOCUMENTOCOBRANCA";
            oSQL.ParamByName["IDPVTIPODOCUMENTOCOBRANCA"] = IDPVTipoDocumentoCobranca;
        }

        /// <summary>
        /// Without both filter IDs this returns every type, active or not, because the list query
        /// has no WHERE.
        /// </summary>
        public List<PVTipoDocumentoCobranca> GetList(Int64? IDPVConfiguradorTipoNegociacao = null, Int64? IDAreaDeNegocio = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetList(IDPVConfiguradorTipoNegociacao, IDAreaDeNegocio, oSQL);
                return oSQL.Open<PVTipoDocumentoCobranca>();
            }
        }

        public async System.Threading.Tasks.Task<List<PVTipoDocumentoCobranca>> GetListAsync(Int64? IDPVConfiguradorTipoNegociacao = null, Int64? IDAreaDeNegocio = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetList(IDPVConfiguradorTipoNegociacao, IDAreaDeNegocio, oSQL);
                return await oSQL.OpenAsync<PVTipoDocumentoCobranca>();
            }
        }

        /// <summary>
        /// The business-area filter applies only when both IDs are given. If only one is non-null
        /// it is ignored and the unfiltered list is built.
        /// </summary>
        private void PreparaSQLGetList(long? IDPVConfiguradorTipoNegociacao, long? IDAreaDeNegocio, ISQLQuery oSQL) {
            string cJoinAreaDeNegocio = string.Empty;
            if (IDPVConfiguradorTipoNegociacao != null && IDAreaDeNegocio != null)
            {
                // These INNER JOINs keep only types linked to the link row for this configurator
                // and business-area pair. The parameter name here carries "DE", unlike the column,
                // and must match the ParamByName key bound below.
                cJoinAreaDeNegocio = @"INNER JOIN AREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO ANPCTN ON ANPCTN.IDPVCONFIGURADORTIPONEGOCIACAO = @IDPVCONFIGURADORTIPODENEGOCIACAO AND ANPCTN.IDAREADENEGOCIO = @IDAREADENEGOCIO
                                     INNER JOIN TIPODOCUMENTOCOBRANCACONFIGURADORTIPONEGOCIACAO TDCCTN ON TDCCTN.IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO = ANPCTN.IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO AND TDCCTN.IDTIPODOCUMENTOCOBRANCA = PTDC.IDPVTIPODOCUMENTOCOBRANCA";
                oSQL.ParamByName["IDPVCONFIGURADORTIPODENEGOCIACAO"] = IDPVConfiguradorTipoNegociacao;
                oSQL.ParamByName["IDAREADENEGOCIO"] = IDAreaDeNegocio;
            }
            // When cJoinAreaDeNegocio is empty, the FROM clause is followed directly by the LEFT
            // JOINs. The display columns are the same as in PreparaSQLGet.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PTDC") + @",
                                 CASE WHEN PTDC.ATIVO = 1 THEN 'Sim' WHEN PTDC.ATIVO = 0 THEN 'Não' END AS ATIVODESCRICAO,
                                 CASE WHEN PTDC.INSERIRDADOSBANCARIOS = 1 THEN 'Sim' WHEN PTDC.INSERIRDADOSBANCARIOS = 0 THEN 'Não' END AS INSERIRDADOSBANCARIOSDESCRICAO,
                                 BC.CODIGO ||' - '|| BC.DESCRICAO AS BANCOCOOPERATIVADESCRICAO,
                                 U.NOME AS NOMEUSUARIO
                            FROM PVTIPODOCUMENTOCOBRANCA PTDC
                           " + cJoinAreaDeNegocio + @"
                            LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDC.IDUSUARIOCADASTRO
                            LEFT JOIN BANCOCOOPERATIVA BC ON BC.IDBANCOCOOPERATIVA = PTDC.IDBANCOCOOPERATIVA";
        }

        /// <summary>
        /// Same columns as the unfiltered GetList, restricted to ATIVO = 1 and with no
        /// business-area filter.
        /// </summary>
        public List<PVTipoDocumentoCobranca> GetListAtivos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PTDC") + @",
                                     CASE WHEN PTDC.ATIVO = 1 THEN 'Sim' WHEN PTDC.ATIVO = 0 THEN 'Não' END AS ATIVODESCRICAO,
                                     CASE WHEN PTDC.INSERIRDADOSBANCARIOS = 1 THEN 'Sim' WHEN PTDC.INSERIRDADOSBANCARIOS = 0 THEN 'Não' END AS INSERIRDADOSBANCARIOSDESCRICAO,
                                     BC.CODIGO ||' - '|| BC.DESCRICAO AS BANCOCOOPERATIVADESCRICAO,
                                     U.NOME AS NOMEUSUARIO
                                FROM PVTIPODOCUMENTOCOBRANCA PTDC
                                LEFT JOIN USUARIO U ON U.IDUSUARIO = PTDC.IDUSUARIOCADASTRO
                                LEFT JOIN BANCOCOOPERATIVA BC ON BC.IDBANCOCOOPERATIVA = PTDC.IDBANCOCOOPERATIVA
                               WHERE PTDC.ATIVO = 1";
                return oSQL.Open<PVTipoDocumentoCobranca>();
            }
        }

        /// <summary>
        /// Active types with persistable columns only and no joins, so it has no 'Sim'/'Não', bank
        /// or user display columns.
        /// </summary>
        public List<PVTipoDocumentoCobranca> GetListAtivosSeletor()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PTDC") + @"
                                     FROM PVTIPODOCUMENTOCOBRANCA PTDC
                               WHERE PTDC.ATIVO = 1";
                return oSQL.Open<PVTipoDocumentoCobranca>();
            }
        }

        /// <summary>
        /// Returns active types linked to the payment condition through
        /// PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA. string.Format puts the column list into {0}.
        /// </summary>
        public List<PVTipoDocumentoCobranca> GetPorCondicaoPagamento(long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                                FROM PVTIPODOCUMENTOCOBRANCA PTDC 
                               INNER JOIN PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA PC ON PC.IDPVTIPODOCUMENTOCOBRANCA = PTDC.IDPVTIPODOCUMENTOCOBRANCA
                               WHERE PTDC.ATIVO = 1 
                                 AND PC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO;", GetStringPersistableAttributes("PTDC"));
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                return oSQL.Open<PVTipoDocumentoCobranca>();
            }
        }

        /// <summary>
        /// Async twin with its own copy of the SQL text; a change to either query must be repeated
        /// in the other.
        /// </summary>
        public async System.Threading.Tasks.Task<List<PVTipoDocumentoCobranca>> GetPorCondicaoPagamentoAsync(long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT {0}
                                FROM PVTIPODOCUMENTOCOBRANCA PTDC 
                               INNER JOIN PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA PC ON PC.IDPVTIPODOCUMENTOCOBRANCA = PTDC.IDPVTIPODOCUMENTOCOBRANCA
                               WHERE PTDC.ATIVO = 1 
                                 AND PC.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO;", GetStringPersistableAttributes("PTDC"));
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                return await oSQL.OpenAsync<PVTipoDocumentoCobranca>();
            }
        }
    }


}
