/*
 * Reads and saves a partner's classification entries (PARCEIROCLASSIFICACAO), which hang off a
 * PARCEIROCLASSIFICACAOPARCEIRO header through IDPARCEIROCLASSIFICACAOPARCEIRO. Lookups return
 * either all entries of one header or only the entries in force today. Two checks work from
 * partner IDs: one tells whether a partner has any entry, the other lists the headers of given
 * partners that have entries. The existence check uses a shared SQL preparer for its blocking and
 * awaitable versions, so both send identical text; the header list fills its query through a
 * private overload. Every query object is created with this DAO's TransactionDB.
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
    /// Classe de Acesso a Dados de Parceiro Classificação
    /// </summary>
    public class ParceiroClassificacaoDAO : AbstractDAO<ParceiroClassificacao>
    {

        /// <summary>
        /// Construtor da Classe
        /// </summary>
        /// <param name="TransactionDB">Controle de Transação MultiBanco</param>
        public ParceiroClassificacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates persistence of the entry to the base SaveChangesAsync.
        /// </summary>
        public async Task SalvarAsync(ParceiroClassificacao ParceiroClassificacao)
        {
            await SaveChangesAsync(ParceiroClassificacao);
        }

        /// <summary>
        /// Returns every entry of the header, with no filter on the validity dates.
        /// </summary>
        public List<ParceiroClassificacao> GetPorParceiroClassificacaoParceiro(long IDParceiroClassificacaoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PC.IDPARCEIROCLASSIFICACAO, 
                                    PC.IDPARCEIROCLASSIFICACAOPARCEIRO, 
                                    PC.IDCLASSIFICACAOPARCEIRO, 
                                    PC.DATAINICIOVIGENCIA, 
                                    PC.DATAFIMVIGENCIA, 
                                    PC.DATAHORACRIADO, 
                                    PC.DATAHORAALTERADO,
                                    PC.PRINCIPAL 
                               FROM PARCEIROCLASSIFICACAO PC  WHERE PC.IDPARCEIROCLASSIFICACAOPARCEIRO = @IDPARCEIROCLASSIFICACAOPARCEIRO";

                oSQL.ParamByName["IDPARCEIROCLASSIFICACAOPARCEIRO"] = IDParceiroClassificacaoParceiro;
                return oSQL.Open<ParceiroClassificacao>();
            }
        }
        public async Task<List<ParceiroClassificacao>> GetPorParceiroClassificacaoParceiroAsync(long IDParceiroClassificacaoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PC.IDPARCEIROCLASSIFICACAO, 
                                    PC.IDPARCEIROCLASSIFICACAOPARCEIRO, 
                                    PC.IDCLASSIFICACAOPARCEIRO, 
                                    PC.DATAINICIOVIGENCIA, 
                                    PC.DATAFIMVIGENCIA, 
                                    PC.DATAHORACRIADO, 
                                    PC.DATAHORAALTERADO,
                                    PC.PRINCIPAL
                               FROM PARCEIROCLASSIFICACAO PC  WHERE PC.IDPARCEIROCLASSIFICACAOPARCEIRO = @IDPARCEIROCLASSIFICACAOPARCEIRO";

                oSQL.ParamByName["IDPARCEIROCLASSIFICACAOPARCEIRO"] = IDParceiroClassificacaoParceiro;
                return await oSQL.OpenAsync<ParceiroClassificacao>();
            }
        }

        /// <summary>
        /// Same columns as GetPorParceiroClassificacaoParceiro, but keeps only entries in force on
        /// the current date.
        /// </summary>
        public List<ParceiroClassificacao> GetPorParceiroClassificacaoParceiroVigente(long IDParceiroClassificacaoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // An entry counts as in force when CURRENT_DATE lies between its start and its
                // end, both inclusive. A NULL end is replaced by CURRENT_DATE, so an open-ended
                // entry stays in force from its start onward. An entry that started last week with
                // no end is returned; one whose end was yesterday is not.
                oSQL.SQL = @"SELECT PC.IDPARCEIROCLASSIFICACAO, 
                                    PC.IDPARCEIROCLASSIFICACAOPARCEIRO, 
                                    PC.IDCLASSIFICACAOPARCEIRO, 
                                    PC.DATAINICIOVIGENCIA, 
                                    PC.DATAFIMVIGENCIA, 
                                    PC.DATAHORACRIADO, 
                                    PC.DATAHORAALTERADO,
                                    PC.PRINCIPAL
                               FROM PARCEIROCLASSIFICACAO PC 
                                 INNER JOIN PARCEIROCLASSIFICACAOPARCEIRO PCP ON (PCP.IDPARCEIROCLASSIFICACAOPARCEIRO = PC.IDPARCEIROCLASSIFICACAOPARCEIRO
                                                                    AND CURRENT_DATE BETWEEN PC.DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE))

                             WHERE PC.IDPARCEIROCLASSIFICACAOPARCEIRO = @IDPARCEIROCLASSIFICACAOPARCEIRO";

                oSQL.ParamByName["IDPARCEIROCLASSIFICACAOPARCEIRO"] = IDParceiroClassificacaoParceiro;
                return oSQL.Open<ParceiroClassificacao>();
            }
        }


        /// <summary>
        /// Verifica se o parceiro possui alguma classificação, retornando TRUE caso afirmativo
        /// </summary>
        /// <param name="IDParceiro">ID do parceiro a ser consultado</param>
        public bool PossuiClassificacaoParaParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSqlPossuiClassificacaoParaParceiro(IDParceiro, oSQL);
                // COUNT always yields exactly one row, so First() has a value to read. Any count
                // above zero, for example 2 entries, gives true; 0 gives false.
                return oSQL.Open<long>().First() > 0;
            }
        }

        /// <summary>
        /// Retorna lista de classificacao a partir de lista de id's parceiros informados
        /// </summary>
        /// <param name="ListIDParceiro">Lista de ID's parceiro</param>
        public List<ParceiroClassificacaoParceiro> GetListPossuiClassificacaoParaParceiroByListIDParceiro(List<long> ListIDParceiro)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The private overload with the same name writes the SQL into oSQL. No parameter
                // is bound, because the IDs are joined into the text.
                GetListPossuiClassificacaoParaParceiroByListIDParceiro(ListIDParceiro, oSQL);

                // Rows come from PCP.* and are mapped to headers. The join yields one row per
                // classification entry, so a partner whose header has three entries appears three
                // times, and a partner without entries does not appear.
                return oSQL.Open<ParceiroClassificacaoParceiro>();

            }
        }
        /// <summary>
        /// Verifica se o parceiro possui alguma classificação, retornando TRUE caso afirmativo
        /// </summary>
        /// <param name="IDParceiro">ID do parceiro a ser consultado</param>
        public async Task<bool> PossuiClassificacaoParaParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSqlPossuiClassificacaoParaParceiro(IDParceiro, oSQL);
                // The result list is awaited before First(), so the count is read from the
                // completed result.
                return (await oSQL.OpenAsync<long>()).First() > 0;
            }
        }

        private static void PreparaSqlPossuiClassificacaoParaParceiro(long IDParceiro, ISQLQuery oSQL)
        {
            // Counts entries reached through the header of the given partner. The partner filter
            // sits in the join condition, which for an INNER JOIN has the same effect as a WHERE
            // clause.
            oSQL.SQL = @"SELECT COUNT(PC.IDPARCEIROCLASSIFICACAO) 
                             FROM  PARCEIROCLASSIFICACAO PC
                             INNER JOIN PARCEIROCLASSIFICACAOPARCEIRO PCP ON PCP.IDPARCEIROCLASSIFICACAOPARCEIRO = PC.IDPARCEIROCLASSIFICACAOPARCEIRO AND  PCP.IDPARCEIRO = @IDPARCEIRO 
                             ";

            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
        }

        private void GetListPossuiClassificacaoParaParceiroByListIDParceiro(List<long> ListIDParceiro, ISQLQuery oSQL)
        {
            // The IDs are joined with commas, so [10, 20] becomes IN(10,20).
            oSQL.SQL = @"SELECT PCP.*
                            FROM  PARCEIROCLASSIFICACAO PC
                            INNER JOIN PARCEIROCLASSIFICACAOPARCEIRO PCP ON PCP.IDPARCEIROCLASSIFICACAOPARCEIRO = PC.IDPARCEIROCLASSIFICACAOPARCEIRO                             
                            AND PCP.IDPARCEIRO IN(" + String.Join(",", ListIDParceiro) + ")";

        }
    }
}
