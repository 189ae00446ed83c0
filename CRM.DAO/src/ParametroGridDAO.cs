/*
 * Reads PARAMETROGRID rows keyed by PAGE, GRID and IDUSUARIO, plus COLUNA when a single row is
 * wanted. Each lookup comes in a sync and an async version with identical SQL, and the two
 * versions return the same rows only while their texts match. All values are bound as parameters
 * on the constructor's TransactionDB.
 */
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class ParametroGridDAO : AbstractDAO<ParametroGrid>
    {
        public ParametroGridDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public List<ParametroGrid> GetParametrosDaGrid(string Page, string Grid, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {                
                // Returns every row matching all three keys; a user with nothing stored for that
                // PAGE and GRID gets no rows. PAGE and GRID are compared with =, so they match
                // only as exactly as the database's collation allows.
                oSQL.SQL = @"  SELECT 
                                  " + GetStringPersistableAttributes() + @"
                                FROM 
                                  PARAMETROGRID 
                                WHERE 
                                  PAGE =  @PAGE 
                                  AND GRID = @GRID
                                  AND IDUSUARIO = @IDUSUARIO
                                ";
                oSQL.ParamByName["PAGE"] = Page;
                oSQL.ParamByName["GRID"] = Grid;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;                
                return oSQL.Open<ParametroGrid>();
            }
        }
        public async Task<List<ParametroGrid>> GetParametrosDaGridAsync(string Page, string Grid, long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Uses the same filter as GetParametrosDaGrid, read through OpenAsync. Because the
                // return awaits inside the using block, the query is disposed only after the read
                // completes.
                oSQL.SQL = @"  SELECT 
                                  " + GetStringPersistableAttributes() + @"
                                FROM 
                                  PARAMETROGRID 
                                WHERE 
                                  PAGE =  @PAGE 
                                  AND GRID = @GRID
                                  AND IDUSUARIO = @IDUSUARIO
                                ";
                oSQL.ParamByName["PAGE"] = Page;
                oSQL.ParamByName["GRID"] = Grid;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return await oSQL.OpenAsync<ParametroGrid>();
            }
        }
        public ParametroGrid GetParametroColuna(string Page, string Grid, long IDUsuario, string Coluna)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Adds COLUNA to the three grid keys to pick one row. If several rows share all
                // four values, the first one returned is used; if none match, the default comes
                // back.
                oSQL.SQL = @"  SELECT 
                                  " + GetStringPersistableAttributes() + @"
                                FROM 
                                  PARAMETROGRID 
                                WHERE 
                                  PAGE =  @PAGE 
                                  AND GRID = @GRID
                                  AND IDUSUARIO = @IDUSUARIO
                                  AND COLUNA = @COLUNA
                                ";
                oSQL.ParamByName["PAGE"] = Page;
                oSQL.ParamByName["GRID"] = Grid;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["COLUNA"] = Coluna;                
                return oSQL.OpenFirstOrDefault<ParametroGrid>();
            }
        }
        public async Task<ParametroGrid> GetParametroColunaAsync(string Page, string Grid, long IDUsuario, string Coluna)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Async twin of GetParametroColuna with the same four bound parameters. Awaiting
                // inside the using block keeps the query alive until the read finishes.
                oSQL.SQL = @"  SELECT 
                                  " + GetStringPersistableAttributes() + @"
                                FROM 
                                  PARAMETROGRID 
                                WHERE 
                                  PAGE =  @PAGE 
                                  AND GRID = @GRID
                                  AND IDUSUARIO = @IDUSUARIO
                                  AND COLUNA = @COLUNA
                                ";
                oSQL.ParamByName["PAGE"] = Page;
                oSQL.ParamByName["GRID"] = Grid;
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["COLUNA"] = Coluna;
                return await oSQL.OpenFirstOrDefaultAsync<ParametroGrid>();
            }
        }
    }
}
