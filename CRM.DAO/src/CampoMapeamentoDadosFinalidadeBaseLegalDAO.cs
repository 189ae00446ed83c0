/*
 * Saves CAMPOMAPEAMENTODADOSFINALIDADEBASELEGAL rows, reads them by parent mapping field, and
 * checks whether a given IDFINALIDADE is referenced. Queries alias the table as CMDFB so that
 * GetStringPersistableAttributes prefixes every column, and each call opens and disposes its own
 * ISQLQuery. Salvar draws a new ID from Controller.GetNextID only when GetGenericExists reports
 * the row as not yet stored, so an existing row keeps its ID when it is updated.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampoMapeamentoDadosFinalidadeBaseLegalDAO : AbstractDAO<CampoMapeamentoDadosFinalidadeBaseLegal>
    {
        public CampoMapeamentoDadosFinalidadeBaseLegalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public void Salvar(CampoMapeamentoDadosFinalidadeBaseLegal campoMapeamentoDadosFinalidadeBaseLegal)
        {
            if (!GetGenericExists(campoMapeamentoDadosFinalidadeBaseLegal))
            {
                campoMapeamentoDadosFinalidadeBaseLegal.IDCampoMapeamentoDadosFinalidadeBaseLegal = Controller.GetNextID(campoMapeamentoDadosFinalidadeBaseLegal.__TableName);
            }

            SaveChanges(campoMapeamentoDadosFinalidadeBaseLegal);
        }

        public List<CampoMapeamentoDadosFinalidadeBaseLegal> GetListByIDCampoMapeamentoDados(long IDCampoMapeamentoDados)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT 
                             {GetStringPersistableAttributes("CMDFB")}
                            FROM 
                             CAMPOMAPEAMENTODADOSFINALIDADEBASELEGAL CMDFB
                            WHERE 
                             CMDFB.IDCAMPOMAPEAMENTODADOS = @IDCAMPOMAPEAMENTODADOS";

                oSQL.ParamByName["IDCAMPOMAPEAMENTODADOS"] = IDCampoMapeamentoDados;

                return oSQL.Open<CampoMapeamentoDadosFinalidadeBaseLegal>();
            }
        }

        /// <summary>
        /// Returns true when at least one row uses the given IDFINALIDADE. Only the first match is
        /// read, so the answer is the same whether one row or many refer to it.
        /// </summary>
        public bool GetExistByIDFinalidade(long IDFinalidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT 
                              {GetStringPersistableAttributes("CMDFB")}
                            FROM 
                             CAMPOMAPEAMENTODADOSFINALIDADEBASELEGAL CMDFB
                            WHERE 
                             CMDFB.IDFINALIDADE = @IDFINALIDADE";

                oSQL.ParamByName["IDFINALIDADE"] = IDFinalidade;

                return oSQL.OpenFirstOrDefault<CampoMapeamentoDadosFinalidadeBaseLegal>() != null;
            }
        }
    }
}
