/*
 * Reads, checks and deletes rows of the INDICETECNOLOGICOMAQUINA table and its product-class and
 * culture link tables, building on the generic AbstractDAO base. Each query method opens its own
 * ISQLQuery from Contexto.Util on the DAO's TransactionDB and disposes it on return, so every call
 * runs inside whatever transaction the DAO was built with. Saving and single-row lookup go through
 * base methods. The overlap checks instead write ID lists into IN clauses and bind the current
 * index id as a parameter so that index is left out. isOperacaoInserir relies on Get to tell a new
 * entity from a stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class IndiceTecnologicoMaquinaDAO : AbstractDAO<Entidades.entidades.IndiceTecnologicoMaquina>
    {
        /// <summary>
        /// Both arguments default to null and are handed unchanged to AbstractDAO.
        /// </summary>
        public IndiceTecnologicoMaquinaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Salvar and Remover are thin wrappers over the base SaveChanges and Remove, so any
        /// persistence rules live in AbstractDAO.
        /// </summary>
        public void Salvar(Entidades.entidades.IndiceTecnologicoMaquina IndiceTecnologicoMaquina)
        {
            SaveChanges(IndiceTecnologicoMaquina);
        }
        public void Remover(long IdIndiceTecnologicoMaquina)
        {
            Remove(IdIndiceTecnologicoMaquina);
        }
        
        /// <summary>
        /// Returns true when Get finds no row for the entity's id, so the caller should insert. An
        /// id that already has a stored row gives false.
        /// </summary>
        public bool isOperacaoInserir(Entidades.entidades.IndiceTecnologicoMaquina IndiceTecnologicoMaquina)
        {
            if (Get(IndiceTecnologicoMaquina.IdIndiceTecnologicoMaquina) == null)
                return true;

            return false;
        }
        /// <summary>
        /// Builds the shared SELECT for single-row reads. WHERE 1 = 1 lets each optional filter be
        /// appended starting with AND. With a null id no filter is added and the query covers every
        /// row.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdIndiceTecnologicoMaquina = null)
        {
            oSQL.SQL = $@"SELECT { GetStringPersistableAttributes() }
                            FROM INDICETECNOLOGICOMAQUINA
                           WHERE 1 = 1 ";

            if (IdIndiceTecnologicoMaquina!= null)
            {
                // The id is written into the SQL text as a number rather than bound through
                // ParamByName.
                oSQL.SQL += $" AND IDINDICETECNOLOGICOMAQUINA = {IdIndiceTecnologicoMaquina} ";
            };
        }

        public async Task<Entidades.entidades.IndiceTecnologicoMaquina> GetAsync(long IdIndiceTecnologicoMaquina)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL, IdIndiceTecnologicoMaquina);
                // Only the first row of the result is returned.
                return await oSQL.OpenFirstOrDefaultAsync<Entidades.entidades.IndiceTecnologicoMaquina>();
            }
        }

        /// <summary>
        /// Returns the whole table with no filter and runs synchronously, unlike GetAsync.
        /// </summary>
        public List<Entidades.entidades.IndiceTecnologicoMaquina> GetListIndiceTecnologicoMaquina()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
	                            { GetStringPersistableAttributes() }
                            FROM INDICETECNOLOGICOMAQUINA";
                return oSQL.Open<Entidades.entidades.IndiceTecnologicoMaquina>();
            }
        }

        public Entidades.entidades.IndiceTecnologicoMaquina Get(long IdIndiceTecnologicoMaquina)
        {
            return base.GetGeneric(IdIndiceTecnologicoMaquina);
        }
        /// <summary>
        /// Binds the id as a parameter, reads the first value of the result as an int and returns
        /// true only when it is greater than zero. Because the first selected column is
        /// IDINDICETECNOLOGICOMAQUINA, a found row with a positive id gives true.
        /// </summary>
        public bool GetExistsByIDIndiceTecnologicoMaquina(long IdIndiceTecnologicoMaquina)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDINDICETECNOLOGICOMAQUINA, 
                                     CODIGO,  
                                     DESCRICAO, 
                                     ATIVO,
                                     DATAINICIOVIGENCIA, 
                                     DATAFIMVIGENCIA
                              FROM INDICETECNOLOGICOMAQUINA  
                              WHERE IDINDICETECNOLOGICOMAQUINA = @IDINDICETECNOLOGICOMAQUINA";

                oSQL.ParamByName["IDINDICETECNOLOGICOMAQUINA"] = IdIndiceTecnologicoMaquina;
                int TotalRegistro = oSQL.OpenFirstOrDefault<int>();
                return TotalRegistro > 0;
            }
        }
       

        /// <summary>
        /// Reports whether some other index, one whose id differs from IdIndiceTecnologicoMaquina,
        /// already links any of the given product classes. When cultures are given, that same index
        /// must also link one of them. Example: classes [3, 5], no cultures and id 7 checks whether
        /// class 3 or 5 belongs to any index other than 7.
        /// </summary>
        public bool ValidaClasseDeProdutoComCulturaExistente(List<long> IDsClasseDeProduto, List<long> IDsCultura, long IdIndiceTecnologicoMaquina)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // A null or empty class list returns false before any SQL is built. IDsCultura
                // must not be null, since its Count is read next.
                if (IDsClasseDeProduto == null || IDsClasseDeProduto.Count == 0)
                    return false;
           
                // With no cultures only the product-class link table is searched.
                if(IDsCultura.Count == 0)
                {
                    oSQL.SQL = @"SELECT IDCP.IDCLASSEDEPRODUTO
                                  FROM INDICETECNOLOGICOMAQUINACLASSEPRODUTO IDCP
                                  WHERE IDCP.IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasseDeProduto) + @") 
                                  AND IDCP.IDINDICETECNOLOGICOMAQUINA <> @IDINDICETECNOLOGICOMAQUINA";
                }
                else
                {
                    // The culture link is joined on the same index id as the class link, so a
                    // class and a culture count only when they sit on the same other index.
                    oSQL.SQL = @"SELECT IDCLASSEDEPRODUTO
                                  FROM INDICETECNOLOGICOMAQUINACLASSEPRODUTO IDCP
                                  INNER JOIN INDICETECNOLOGICOMAQUINACULTURA IDC ON IDC.IDINDICETECNOLOGICOMAQUINA = IDCP.IDINDICETECNOLOGICOMAQUINA
                                  WHERE IDCP.IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasseDeProduto) + @") 
                                  AND IDC.IDCULTURA IN(" + string.Join(", ", IDsCultura) + @")
                                  AND IDCP.IDINDICETECNOLOGICOMAQUINA <> @IDINDICETECNOLOGICOMAQUINA";
                }

                oSQL.ParamByName["IDINDICETECNOLOGICOMAQUINA"] = IdIndiceTecnologicoMaquina;

                // The full list is loaded, but only its count decides the result.
                var lista = oSQL.Open<Entidades.entidades.IndiceTecnologicoMaquinaClasseProduto>();
                int TotalRegistro = lista.Count;


                return TotalRegistro > 0;
            }
        }

        /// <summary>
        /// Lists the id and description of each given product class that is linked to an index
        /// other than IdIndiceTecnologicoMaquina. It uses the same class filter and exclusion as
        /// ValidaClasseDeProdutoComCulturaExistente. GROUP BY keeps a class that is linked to
        /// several indexes to a single entry.
        /// </summary>
        public List<Entidades.entidades.ClasseDeProduto> GetDescricaoClasseProduto(List<long> IDsClasseDeProduto, long IdIndiceTecnologicoMaquina)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDCP.IDCLASSEDEPRODUTO, CDP.DESCRICAO
                                FROM INDICETECNOLOGICOMAQUINACLASSEPRODUTO IDCP
                                INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = IDCP.IDCLASSEDEPRODUTO
                                WHERE IDCP.IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasseDeProduto) + @") 
                                AND IDCP.IDINDICETECNOLOGICOMAQUINA <> @IDINDICETECNOLOGICOMAQUINA
                              GROUP BY IDCP.IDCLASSEDEPRODUTO, CDP.DESCRICAO";

                oSQL.ParamByName["IDINDICETECNOLOGICOMAQUINA"] = IdIndiceTecnologicoMaquina;

                return oSQL.Open<Entidades.entidades.ClasseDeProduto>();
            }
        }

        /// <summary>
        /// Lists the given cultures that sit on another index which also links one of the given
        /// classes. It mirrors the join in the culture branch of
        /// ValidaClasseDeProdutoComCulturaExistente. GROUP BY returns each culture once, with its
        /// description from CULTURA.
        /// </summary>
        public List<Entidades.entidades.Cultura> GetDescricaoCultura(List<long> IDsClasseDeProduto, List<long> IDsCultura, long IdIndiceTecnologicoMaquina)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT IDC.IDCULTURA,  C.DESCRICAO
                                  FROM INDICETECNOLOGICOMAQUINACLASSEPRODUTO IDCP
                                  INNER JOIN INDICETECNOLOGICOMAQUINACULTURA IDC ON IDC.IDINDICETECNOLOGICOMAQUINA = IDCP.IDINDICETECNOLOGICOMAQUINA
                                  INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = IDCP.IDCLASSEDEPRODUTO 
                                  INNER JOIN CULTURA C ON C.IDCULTURA = IDC.IDCULTURA
                                  WHERE IDCP.IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasseDeProduto) + @") 
                                  AND IDC.IDCULTURA IN(" + string.Join(", ", IDsCultura) + @")
                                  AND IDCP.IDINDICETECNOLOGICOMAQUINA <> @IDINDICETECNOLOGICOMAQUINA
                              GROUP BY IDC.IDCULTURA, C.DESCRICAO";

                oSQL.ParamByName["IDINDICETECNOLOGICOMAQUINA"] = IdIndiceTecnologicoMaquina;

                return oSQL.Open<Entidades.entidades.Cultura>();

                
            }
        }

        /// <summary>
        /// Deletes the row through a direct DELETE with a bound id instead of the base Remove used
        /// by Remover. Rows in the link tables are not touched here.
        /// </summary>
        public void Excluir(long IdIndiceTecnologicoMaquina)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"DELETE FROM INDICETECNOLOGICOMAQUINA WHERE IDINDICETECNOLOGICOMAQUINA = @IDINDICETECNOLOGICOMAQUINA";

                oSQL.ParamByName["IDINDICETECNOLOGICOMAQUINA"] = IdIndiceTecnologicoMaquina;

                oSQL.ExecSQL();
            }
        }

    }
}
