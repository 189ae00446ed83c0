/*
 * Reads PESSOAJURIDICA rows and pairs each one with the description of its
 * TIPOORIGEMCLIENTEOPORTUNIDADE through a LEFT JOIN. Get and GetAsync call the base class's
 * generic lookup. GetPessoaJuridica, the list method and GetAsyncPorParceiro build their SQL here,
 * each in its own disposed ISQLQuery tied to the inherited TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PessoaJuridicaDAO : AbstractDAO<PessoaJuridica>
    {
        public PessoaJuridicaDAO(ITransactionDB TransactionDB = null,
                                 DralaTraController Controller = null,
                                 int LimitResultados = 0) : 
                                 	base(TransactionDB, Controller) { }

        public PessoaJuridica Get(long IDPessoaJuridica)
        {
            return GetGeneric(IDPessoaJuridica);
        }

        public PessoaJuridica GetPessoaJuridica(long IDPessoaJuridica)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The alias PJ matches the FROM clause. The joined table also has an
                // IDTIPOORIGEMCLIENTEOPORTUNIDADE column, so PESSOAJURIDICA columns need the
                // alias. The LEFT JOIN keeps a company whose origin type is unset, and its
                // description comes back null.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("PJ") + ", TPO.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE " +
                            @"FROM PESSOAJURIDICA PJ 
                              LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TPO ON TPO.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                              WHERE IDPESSOAJURIDICA = @IDPESSOAJURIDICA";

                oSQL.ParamByName["IDPESSOAJURIDICA"] = IDPessoaJuridica;

                return oSQL.OpenFirstOrDefault<PessoaJuridica>();
            }
        }

        public List<PessoaJuridica> GetListPessoaJuridicaByListIDParceiro(List<long> ListIDPessoaJuridica)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same SELECT as GetPessoaJuridica, filtered by an IN list built from the ids as
                // text; for example, ids 5 and 9 give IN(5,9).
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("PJ") + ", TPO.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE " +
                            @"FROM PESSOAJURIDICA PJ 
                              LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TPO ON TPO.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE                              
                              WHERE PJ.IDPESSOAJURIDICA IN(" + String.Join(",", ListIDPessoaJuridica) + ")";

                // Rows come in database order, and an id with no row is simply missing from the
                // list.
                return oSQL.Open<PessoaJuridica>();
            }
        }

        public async Task<PessoaJuridica> GetAsync(long IDPessoaJuridica)
        {
            return await GetGenericAsync(IDPessoaJuridica);
        }


        /// <summary>
        /// The value passed is compared with PJ.IDPESSOAJURIDICA.
        /// </summary>
        public async Task<PessoaJuridica> GetAsyncPorParceiro(long IDPArceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // An explicit column list instead of the generated one. CGC comes back under the
                // name CNPJ, and the origin-type description is added.
                oSQL.SQL =
                @"SELECT 
                                    PJ.IDPESSOAJURIDICA,
                                    PJ.NOMEFANTASIA,
                                    PJ.CGC AS CNPJ,
                                    PJ.DATAREGISTROJUNTACOMERCIAL,
                                    PJ.NUMEROREGISTROJUNTACOMERCIAL,
                                    PJ.DATAFUNDACAO,
                                    PJ.NUMEROFUNCIONARIOS,
                                    PJ.VALORFATURAMENTO,
                                    PJ.VALORFATURAMENTOANUAL,
                                    PJ.VALORCAPITALSOCIAL,
                                    PJ.VALORCAPITALSUBSCRITO,
                                    PJ.VALORCAPITALINTEGRAL,
                                    PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE as IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE
                            FROM PESSOAJURIDICA PJ
                            LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PJ.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                            WHERE PJ.IDPESSOAJURIDICA = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDPArceiro;

                return await oSQL.OpenFirstOrDefaultAsync<PessoaJuridica>(false);
            }
        }
    }
}
