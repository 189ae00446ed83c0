/*
 * Reads and writes ProdutoSuportaMonitor records through the generic base DAO. Each query opens
 * its own ISQLQuery on the DAO's TransactionDB and fills in its SQL and named parameters, either
 * through a private Prepara helper or inline. It then maps the rows to ProdutoSuportaMonitor
 * objects. Optional ids add an AND condition after "WHERE 1 = 1" only when they have a value.
 * Saving, removing and the plain id lookup go to the base class.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ProdutoSuportaMonitorDAO : AbstractDAO<ProdutoSuportaMonitor>
    {
        /// <summary>
        /// Both arguments are optional and are handed to the base class. Every query in this DAO
        /// opens against the transaction given here.
        /// </summary>
        public ProdutoSuportaMonitorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Selects the table's persistable columns. A null id leaves the query unfiltered; a value
        /// matches that id through a named parameter.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDProdutoSuportaMonitor = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ProdutoSuportaMonitor
                           WHERE 1 = 1 ";

            if (IDProdutoSuportaMonitor.HasValue)
            {
                oSQL.SQL += " AND IDPRODUTOSUPORTAMONITOR = @IDPRODUTOSUPORTAMONITOR";
                oSQL.ParamByName["IDPRODUTOSUPORTAMONITOR"] = IDProdutoSuportaMonitor;
            }
        }

        /// <summary>
        /// The inner join returns the monitor description as MONITOR and drops rows whose monitor
        /// product has no PRODUTO row.
        /// </summary>
        private void PreparaSQLGetGetMaquinaSuportaMonitorPorId(ISQLQuery oSQL, long? IDProdutoSuportaMonitor = null)
        {
            oSQL.SQL = string.Format(@"SELECT MSP.IDMAQUINASUPORTAMONITOR,
                                MSP.IDMAQUINA,
                                MSP.IDPRODUTOMONITOR,
                                MSP.ATIVO,
                                P.DESCRICAO AS MONITOR
                                FROM MAQUINASUPORTAMONITOR MSP
                                JOIN PRODUTO P ON P.IDPRODUTO = MSP.IDPRODUTOMONITOR
                              WHERE 1 = 1 ", IDProdutoSuportaMonitor);

            if (IDProdutoSuportaMonitor.HasValue)
            {
                oSQL.SQL += " AND IDPRODUTOSUPORTAMONITOR = @IDPRODUTOSUPORTAMONITOR";
                oSQL.ParamByName["IDPRODUTOSUPORTAMONITOR"] = IDProdutoSuportaMonitor;
            }
        }

        /// <summary>
        /// The left join keeps links whose monitor product has no PRODUTO row; for those links
        /// MONITOR is null.
        /// </summary>
        private void PreparaSGetListProdutoSuportaMonitorByIdProduto(ISQLQuery oSQL, long? IDProduto = null)
        {
            oSQL.SQL = string.Format(@"SELECT PSM.IDprodutosuportamonitor,
	                        PSM.IDPRODUTO,
	                        PSM.IDPRODUTOMONITOR,
	                        PSM.ADAPTADO,
	                        PSM.PROCESSAMAPADEAPLICACAO,
	                        PSM.ATIVO,
	                        P.DESCRICAO AS MONITOR
                        FROM PRODUTOSUPORTAMONITOR PSM
                        LEFT JOIN PRODUTO P ON P.IDPRODUTO = PSM.IDPRODUTOMONITOR
                        WHERE PSM.IDPRODUTO = {0}", IDProduto);

            if (IDProduto.HasValue)
            {
                oSQL.SQL += " AND PSM.IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            }
        }


        /// <summary>
        /// With no argument or a null, this overload runs the unfiltered select and returns
        /// whichever row comes first, or the default when none exists. A plain long or int argument
        /// binds to Get(long) below instead.
        /// </summary>
        public ProdutoSuportaMonitor Get(long? IDProdutoSuportaMonitor = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL, IDProdutoSuportaMonitor);

                return oSQL.OpenFirstOrDefault<ProdutoSuportaMonitor>();
            }            
        }

        public ProdutoSuportaMonitor GetGetMaquinaSuportaMonitorPorId(long? IDProdutoSuportaMonitor = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetGetMaquinaSuportaMonitorPorId(oSQL, IDProdutoSuportaMonitor);

                return oSQL.OpenFirstOrDefault<ProdutoSuportaMonitor>();
            }
        }

        /// <summary>
        /// Both ids must match the same row, so a link id that belongs to another product yields
        /// the default. Only the listed columns are read.
        /// </summary>
        public ProdutoSuportaMonitor GetListByIDProdutoSuportaMonitor(long IDProduto, long IDProdutoSuportaMonitor)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT PSM.IDPRODUTOSUPORTAMONITOR,
	                        PSM.IDPRODUTO,
	                        PSM.ADAPTADO,
	                        PSM.PROCESSAMAPADEAPLICACAO,
	                        PSM.ATIVO
                        FROM PRODUTOSUPORTAMONITOR PSM
                        WHERE PSM.IDPRODUTO = @IDPRODUTO 
                        AND  PSM.IDPRODUTOSUPORTAMONITOR = @IDPRODUTOSUPORTAMONITOR";

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDPRODUTOSUPORTAMONITOR"] = IDProdutoSuportaMonitor;

                return oSQL.OpenFirstOrDefault<ProdutoSuportaMonitor>();
            }
        }

        /// <summary>
        /// The await sits inside the using block, so the query is disposed only after the read
        /// finishes.
        /// </summary>
        public async Task<List<ProdutoSuportaMonitor>> GetGetProdutoSuportaMonitorPorIdProdutoAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSGetListProdutoSuportaMonitorByIdProduto(oSQL, IDProduto);

                return await oSQL.OpenAsync<ProdutoSuportaMonitor>();
            };
        }
        /// <summary>
        /// An empty q sets FILTRO to '' and returns every product. Otherwise the match ignores
        /// case, e.g. q = "mon" gives DESCRICAO "%MON%". q must not be null, because q.ToUpper()
        /// would throw.
        /// </summary>
        public List<ProdutoSuportaMonitor> GetProdutoSuportaMonitorSeletor(string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT 
                                P.IDPRODUTO,
                                P.DESCRICAO
                                FROM PRODUTO P 
                            WHERE  (UPPER(P.DESCRICAO) LIKE @DESCRICAO OR @FILTRO = '') 
                            ORDER BY P.DESCRICAO";

                oSQL.ParamByName["DESCRICAO"] = "%" + q.ToUpper() + "%";
                oSQL.ParamByName["FILTRO"] = q.ToUpper();

                return oSQL.Open<ProdutoSuportaMonitor>();
            };
        }

        public ProdutoSuportaMonitor Get(long IDProdutoSuportaMonitor)
        {
            return this.GetGeneric(IDProdutoSuportaMonitor);
        }

        /// <summary>
        /// Reuses PreparaSQLGet with a value, so it returns the row with this id or the default.
        /// </summary>
        public async Task<ProdutoSuportaMonitor> GetAsync(long IDProdutoSuportaMonitor)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL, IDProdutoSuportaMonitor);

                return await oSQL.OpenFirstOrDefaultAsync<ProdutoSuportaMonitor>();
            }
        }

        public async Task Salvar(ProdutoSuportaMonitor ProdutoSuportaMonitor)
        {
            await this.SaveChangesAsync(ProdutoSuportaMonitor);
        }

        public void Remover(long IDProdutoSuportaMonitor)
        {
            this.Remove(IDProdutoSuportaMonitor);
        }

    }
}
