/*
 * Reads and saves the classification header (PARCEIROCLASSIFICACAOPARCEIRO) that links a partner
 * to its classification entries. Two grid queries return the name and ID of classified partners.
 * One is limited to the partners SP_PARCEIROPORUSUARIO returns for the current user, the other to
 * a portfolio supplied by the caller. The remaining lookups fetch the header of a single partner:
 * any header, or only one with an entry in force today. Every query object is created with this
 * DAO's TransactionDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de Acesso a Dados de Parceiro Classificação Parceiro
    /// </summary>
    public class ParceiroClassificacaoParceiroDAO : AbstractDAO<ParceiroClassificacaoParceiro>
    {

        /// <summary>
        /// Construtor da Classe
        /// </summary>
        /// <param name="TransactionDB">Controle de Transação MultiBanco</param>
        public ParceiroClassificacaoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates persistence of the header to the base SaveChangesAsync.
        /// </summary>
        public async Task SalvarAsync(ParceiroClassificacaoParceiro ParceiroClassificacaoParceiro)
        {
            await SaveChangesAsync(ParceiroClassificacaoParceiro);
        }

        public List<Parceiro> GetParceiroClassificadosGrid()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The current user's ID from Contexto.Instance is formatted into the call to
                // SP_PARCEIROPORUSUARIO, which is used as a row source for the partner IDs in the
                // filter.
                oSQL.SQL = string.Format(@" SELECT P.NOME, 
                                     P.IDPARCEIRO 
                              FROM PARCEIROCLASSIFICACAOPARCEIRO PCP
                              INNER JOIN PARCEIRO P ON PCP.IDPARCEIRO = P.IDPARCEIRO AND PCP.IDPARCEIRO IN (SELECT IDPARCEIRO FROM SP_PARCEIROPORUSUARIO({0})) ", Contexto.Instance.IDUsuario);

                // The result has one row per header, so a partner appears once for each header it
                // has.
                return oSQL.Open<Parceiro>();
            }
        }

        public List<Parceiro> GetParceiroClassificadosGridAndroid(List<Parceiro> ParceirosCarteira)
        {
            // ParceirosCarteira must not be null. Partners with IDs 4 and 9 produce the text "4,9"
            // for the IN list.
            var parceiros = string.Join(",", ParceirosCarteira.Select(x => x.IDParceiro.ToString()));

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @" SELECT P.NOME, 
                                     P.IDPARCEIRO 
                              FROM PARCEIROCLASSIFICACAOPARCEIRO PCP
                              INNER JOIN PARCEIRO P ON PCP.IDPARCEIRO = P.IDPARCEIRO AND PCP.IDPARCEIRO IN (" + parceiros + ");";

                return oSQL.Open<Parceiro>();
            }
        }

        public ParceiroClassificacaoParceiro GetPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The join to PARCEIRO means a header is returned only if its partner row exists.
                oSQL.SQL = @"SELECT PCP.IDPARCEIROCLASSIFICACAOPARCEIRO, 
                                    PCP.IDPARCEIRO,
                                    PCP.ATIVO,
                                    PCP.DATAHORACRIADO,
                                    PCP.DATAHORAALTERADO
                               FROM PARCEIROCLASSIFICACAOPARCEIRO PCP
                             INNER JOIN PARCEIRO P ON PCP.IDPARCEIRO = P.IDPARCEIRO
                             WHERE P.IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // If the partner has several headers, only the first row returned is mapped.
                return oSQL.OpenFirstOrDefault<ParceiroClassificacaoParceiro>();
            }
        }
        public async Task<ParceiroClassificacaoParceiro> GetPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PCP.IDPARCEIROCLASSIFICACAOPARCEIRO, 
                                    PCP.IDPARCEIRO,
                                    PCP.ATIVO,
                                    PCP.DATAHORACRIADO,
                                    PCP.DATAHORAALTERADO
                               FROM PARCEIROCLASSIFICACAOPARCEIRO PCP
                             INNER JOIN PARCEIRO P ON PCP.IDPARCEIRO = P.IDPARCEIRO
                             WHERE P.IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenFirstOrDefaultAsync<ParceiroClassificacaoParceiro>();
            }
        }

        public ParceiroClassificacaoParceiro GetPorParceiroVigente(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The join keeps only headers that have an entry whose start is on or before today
                // and whose end is on or after today or NULL. A header with two such entries
                // yields two identical rows, and the first one is mapped.
                oSQL.SQL = @"SELECT PCP.IDPARCEIROCLASSIFICACAOPARCEIRO, 
                                    PCP.IDPARCEIRO,
                                    PCP.ATIVO,
                                    PCP.DATAHORACRIADO,
                                    PCP.DATAHORAALTERADO
                               FROM PARCEIROCLASSIFICACAOPARCEIRO PCP
                                 INNER JOIN PARCEIROCLASSIFICACAO PC ON (PCP.IDPARCEIROCLASSIFICACAOPARCEIRO = PC.IDPARCEIROCLASSIFICACAOPARCEIRO
                                                                    AND CURRENT_DATE BETWEEN PC.DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE))
                                 INNER JOIN PARCEIRO P ON PCP.IDPARCEIRO = P.IDPARCEIRO
                             WHERE P.IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.OpenFirstOrDefault<ParceiroClassificacaoParceiro>();
            }
        }
    }
}
