/*
 * AgenteRepository serves sales-agent rows from the local AGENTE table through one shared instance
 * that is created lazily. Three read methods send the same fourteen-column SELECT through the
 * inherited Select or SelectAsync helpers, and those helpers fill Agente objects. The two list
 * methods keep only active rows. The lookup by id finds a row whether it is active or not. A
 * separate scalar count tells callers whether the table holds any agents at all. The methods keep
 * no state between calls, so they can be called in any order.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.agente;
using com.pelnedex.crm.domain.agente;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Linq.Expressions;

namespace com.pelnedex.crm.arquitetura.repository.agente
{
    /// <summary>
    /// Reads sales agents from the local AGENTE table.
    /// </summary>
    public class AgenteRepository : Repository, IAgenteRepository
    {
        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read, and no shown
        /// code resets it afterwards.
        /// </summary>
        private static AgenteRepository _Instance;
        /// <summary>
        /// Created on first read and reused for the rest of the process.
        /// </summary>
        public static AgenteRepository Instance
        {
            get
            {
                // This check runs on every read. After the first assignment it is always false, so
                // the constructor runs once for as long as the field keeps its value.
                if (_Instance == null)
                {
                    // The constructor takes no arguments, so any connection setup has to come from
                    // the Repository base class.
                    _Instance = new AgenteRepository();

                }
                // Every caller gets this same object, so a change made to it is seen by all of
                // them.
                return _Instance;
            }
        }

        /// <summary>
        /// Only active agents (ATIVO = 1). Asynchronous twin of findAgentes. Keep the column lists
        /// of both identical so both fill Agente the same way.
        /// </summary>
        public async Task<List<Agente>> findAgentesAsync()
        {
            // The query has no placeholders and no arguments. The embedded \r\n and runs of spaces
            // only lay out the SQL text and do not change what it selects. The awaited list is
            // returned unchanged, and it may be empty when no row has ATIVO = 1.
            return await this.SelectAsync<Agente>("SELECT IDAGENTE,\r\n" +
                                           "                                           TELEFONE,\r\n" +
                                           "                                           TELEFONE2,\r\n" +
                                           "                                           CELULAR,\r\n" +
                                           "                                           CELULAR2,\r\n" +
                                           "                                           NOME,\r\n" +
                                           "                                           EMAIL,\r\n" +
                                           "                                           EMAIL2,\r\n" +
                                           "                                           DATACADASTRO,\r\n" +
                                           "                                           ATIVO,\r\n" +
                                           "                                           CNPJ_CPF,\r\n" +
                                           "                                           ENDERECO,\r\n" +
                                           "                                           IDCIDADE,\r\n" +
                                           "                                           OBSERVACAO\r\n" +
                                           "                                      FROM AGENTE\r\n" +
                                           "                                     WHERE ATIVO = 1");
        }

        /// <summary>
        /// Synchronous version of findAgentesAsync, with the same columns and the same ATIVO
        /// filter.
        /// </summary>
        public List<Agente> findAgentes()
        {
            // This call blocks the caller until the whole list is read. Unlike GetPorID, it passes
            // no argument array, because the text has no ? to bind.
            return Select<Agente>("SELECT IDAGENTE,\r\n" +
                                   "                                           TELEFONE,\r\n" +
                                          "                                           TELEFONE2,\r\n" +
                                          "                                           CELULAR,\r\n" +
                                          "                                           CELULAR2,\r\n" +
                                          "                                           NOME,\r\n" +
                                          "                                           EMAIL,\r\n" +
                                          "                                           EMAIL2,\r\n" +
                                          "                                           DATACADASTRO,\r\n" +
                                          "                                           ATIVO,\r\n" +
                                          "                                           CNPJ_CPF,\r\n" +
                                          "                                           ENDERECO,\r\n" +
                                          "                                           IDCIDADE,\r\n" +
                                          "                                           OBSERVACAO\r\n" +
                                           "                                      FROM AGENTE\r\n" +
                                           "                                     WHERE ATIVO = 1");
        }

        /// <summary>
        /// No ATIVO filter here, so inactive agents are found too. Returns null when no row has
        /// that id.
        /// </summary>
        public Agente GetPorID(long idAgente)
        {
            // idAgente is passed in the argument array and bound to the single ? placeholder, not
            // pasted into the SQL text. FirstOrDefault keeps only the first row returned. If more
            // than one row carried the same IDAGENTE, the rest would be dropped, and which one
            // comes first is not fixed because the query has no ORDER BY.
            return Select<Agente>("SELECT IDAGENTE,\r\n" +
                                           "                                           TELEFONE,\r\n" +
                                          "                                           TELEFONE2,\r\n" +
                                          "                                           CELULAR,\r\n" +
                                          "                                           CELULAR2,\r\n" +
                                          "                                           NOME,\r\n" +
                                          "                                           EMAIL,\r\n" +
                                          "                                           EMAIL2,\r\n" +
                                          "                                           DATACADASTRO,\r\n" +
                                          "                                           ATIVO,\r\n" +
                                          "                                           CNPJ_CPF,\r\n" +
                                          "                                           ENDERECO,\r\n" +
                                          "                                           IDCIDADE,\r\n" +
                                          "                                           OBSERVACAO\r\n" +
                                           "                                      FROM AGENTE\r\n" +
                                           "                                     WHERE IDAGENTE = ?",new object[] {
                                               idAgente
                                           }).FirstOrDefault();
        }

        /// <summary>
        /// Counts every row, active or not. It can return true while findAgentes returns an empty
        /// list.
        /// </summary>
        public bool ExisteAgentes()
        {
            // ExecuteScalar<int> reads the single COUNT(*) value, and the comparison turns it into
            // a yes or no. For example, a table with 3 rows gives 3 > 0, which is true. An empty
            // table gives 0 > 0, which is false.
            return ExecuteScalar<int>("SELECT Count(*) FROM AGENTE") > 0;
        }

    }
}
