/*
 * Reads and writes KPIOPORTUNIDADE rows, and reads the source opportunity data they are built
 * from, using inherited generic helpers plus hand-built SQL. Each query method opens its own SQL
 * object from Contexto.Util, bound to this DAO's TransactionDB, and disposes it when the method
 * returns. GetByUsuario chooses which stored count or value columns feed a computed
 * DADOS_OPORTUNIDADES column. GetDados pulls dated, valued opportunities from OPORTUNIDADE for a
 * period. ExistemRegistros, GetUltimoRegistro and GetRegistrosExistentesAsync report what is
 * already stored.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class KPIOportunidadeDAO : AbstractDAO<KPIOportunidade>
    {
        public KPIOportunidadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<KPIOportunidade> GetAsync(long IDKPIOportunidade)
        {
            return await GetGenericAsync(IDKPIOportunidade);
        }

        public KPIOportunidade Get(long IDKPIOportunidade)
        {
            return GetGeneric(IDKPIOportunidade);
        }

        public List<KPIOportunidade> GetByUsuario(long IDUsuario, TemplateKPI template)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string qtdeOportunidades = "";
                bool valorOportunidade = false;

                // The template alone decides the column expression and the format tag; a template
                // with no case here keeps the initial empty expression and the 'QTDE' format.
                switch (template)
                {
                    // Total templates add the client and non-client columns in SQL, so both parts
                    // come back summed in one column.
                    case TemplateKPI.Oportunidades:
                        qtdeOportunidades = "(OPORTUNIDADES_PARCEIROCLIENTE + OPORTUNIDADES_PARCEIRONAOCLIENTE)";
                        break;
                    case TemplateKPI.OportunidadesCLIENTE:
                        qtdeOportunidades = "OPORTUNIDADES_PARCEIROCLIENTE";
                        break;
                    case TemplateKPI.OportunidadesEM_CLIENTE:
                        qtdeOportunidades = "OPORTUNIDADES_PARCEIRONAOCLIENTE";
                        break;
                    // The three value templates set valorOportunidade, which switches the FORMATO
                    // literal from 'QTDE' to 'VALOR'.
                    case TemplateKPI.OportunidadesValor:
                        qtdeOportunidades = "(OPORTUNIDADES_VALORPARCEIROCLIENTE + OPORTUNIDADES_VALORPARCEIRONAOCLIENTE)";
                        valorOportunidade = true;
                        break;
                    case TemplateKPI.OportunidadesValorCLIENTE:
                        qtdeOportunidades = "OPORTUNIDADES_VALORPARCEIROCLIENTE";
                        valorOportunidade = true;
                        break;
                    case TemplateKPI.OportunidadesValorEM_CLIENTE:
                        qtdeOportunidades = "OPORTUNIDADES_VALORPARCEIRONAOCLIENTE";
                        valorOportunidade = true;
                        break;
                }

                // Only fixed literals are concatenated into the text and the user id goes in as a
                // parameter; for OportunidadesCLIENTE the select list becomes "*,
                // OPORTUNIDADES_PARCEIROCLIENTE AS DADOS_OPORTUNIDADES, 'QTDE' AS FORMATO".
                oSQL.SQL = @"SELECT 
	                            *, " + qtdeOportunidades + (" AS DADOS_OPORTUNIDADES, " + (valorOportunidade ? "'VALOR' AS FORMATO" : "'QTDE' AS FORMATO"))
                    + @"
                            FROM KPIOPORTUNIDADE
                            WHERE IDUSUARIO = @IDUSUARIO";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<KPIOportunidade>();
            }
        }

        public async Task<KPIOportunidade> GetUltimoRegistroAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The highest IDKPIOPORTUNIDADE is taken as the latest row, and LIMIT 1 keeps just
                // that one; with an empty table the first-or-default call gets no row.
                oSQL.SQL =
                     "SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPIOPORTUNIDADE
                                ORDER BY IDKPIOPORTUNIDADE DESC LIMIT 1";

                return await oSQL.OpenFirstOrDefaultAsync<KPIOportunidade>(false);
            }
        }

        public KPIOportunidade GetUltimoRegistro()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     "SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPIOPORTUNIDADE
                                ORDER BY IDKPIOPORTUNIDADE DESC LIMIT 1";

                return oSQL.OpenFirstOrDefault<KPIOportunidade>();
            }
        }

        public async Task Salvar(KPIOportunidade KPIOportunidade)
        {
            await SaveChangesAsync(KPIOportunidade);
        }

        public void Excluir(long IDKPIOportunidade)
        {
            Remove(IDKPIOportunidade);
        }

        /// <summary>
        /// Returns null, not an empty list, when Contexto.Instance.ContextoSmart() is true, so
        /// callers must check for null.
        /// </summary>
        public async Task<List<ContainerKPIOportunidadeConsulta>> GetDados(DateTime DataInicio, DateTime DataFim)
        {
            if (Contexto.Instance.ContextoSmart())
            {
                return null;
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The date is the won date, else the expected close date, else the creation
                // timestamp, and the WHERE clause repeats that order, so rows are filtered on the
                // same date they report. For example, no won date, an expected close of 10 March
                // and a 1–31 March range gives a row dated 10 March. BETWEEN includes both ends.
                // The inner join keeps only opportunities that have an order. Grouping by
                // opportunity and partner folds several orders into one row. VALORATUALIZADO is
                // VALOR times CAMBIO, so 100 at 5.2 gives 520.
                oSQL.SQL = @"SELECT 				
				                (CASE WHEN OP.DATAOPORTUNIDADEGANHA::DATE IS NOT NULL 
				                THEN OP.DATAOPORTUNIDADEGANHA::DATE
				                WHEN OP.DATAFECHAMENTOESPERADA::DATE IS NOT NULL 
				                THEN OP.DATAFECHAMENTOESPERADA::DATE
				                ELSE OP.DATAHORA::DATE END) AS DATACADASTRO,
				                OP.IDUSUARIO, P.CLIENTENAOCLIENTE AS CLIENTE, (OP.VALOR * OP.CAMBIO) AS VALORATUALIZADO  FROM OPORTUNIDADE OP
                                INNER JOIN PVPEDIDO PVP ON PVP.IDOPORTUNIDADE = OP.IDOPORTUNIDADE
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = OP.IDPARCEIRO
                                WHERE OP.SITUACAO = 1
                                AND 
                               (CASE WHEN OP.DATAOPORTUNIDADEGANHA::DATE IS NOT NULL 
				               THEN OP.DATAOPORTUNIDADEGANHA::DATE BETWEEN @DATAINICIO  AND @DATAFIM
				               WHEN OP.DATAFECHAMENTOESPERADA::DATE IS NOT NULL 
				               THEN OP.DATAFECHAMENTOESPERADA::DATE BETWEEN @DATAINICIO  AND @DATAFIM
				               ELSE OP.DATAHORA::DATE BETWEEN @DATAINICIO  AND @DATAFIM END)
                               GROUP BY OP.IDOPORTUNIDADE, P.IDPARCEIRO";

                oSQL.ParamByName["DATAINICIO"] = DataInicio;
                oSQL.ParamByName["DATAFIM"] = DataFim;

                return await oSQL.OpenAsync<ContainerKPIOportunidadeConsulta>(false);
            }
        }

        public async Task<bool> ExistemRegistros()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT COUNT(IDKPIOPORTUNIDADE) AS CHAVEINT
	                            FROM KPIOPORTUNIDADE";

                // COUNT always returns one row, aliased CHAVEINT so it maps onto
                // EntidadeGenerica.ChaveInt; any count above zero yields true.
                return (await oSQL.OpenAsync<EntidadeGenerica>(false)).FirstOrDefault().ChaveInt > 0;
            }
        }

        /// <summary>
        /// Loads every stored row with no filter, selecting only the persistable columns.
        /// </summary>
        public async Task<List<KPIOportunidade>> GetRegistrosExistentesAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     "SELECT " + GetStringPersistableAttributes() + @"
	                            FROM KPIOPORTUNIDADE";

                return await oSQL.OpenAsync<KPIOportunidade>(false);
            }
        }
    }
}
