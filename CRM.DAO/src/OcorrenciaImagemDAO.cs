/*
 * Reads the images attached to one identified occurrence and gives each image a display name even
 * when none was stored.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class OcorrenciaImagemDAO : AbstractDAO<Ocorrenciaimagem>
    {
        public OcorrenciaImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns IMAGEM, IMAGEMNOME and OBSERVACAO for one occurrence. A null IMAGEMNOME becomes
        /// ID(&lt;occurrence id&gt;), for example ID(42) for occurrence 42. Unlike
        /// GetListOcorrenciaImagem, no ORDER BY is applied.
        /// </summary>
        public List<Entidades.entidades.Ocorrenciaimagem> GetImagensOcorrencia(long IDOcorrencia)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"  SELECT 
	                                IDOCORRENCIAIDENTIFICADA,
	                                IMAGEM,
	                                COALESCE(IMAGEMNOME, 'ID'||'('||IDOCORRENCIAIDENTIFICADA||')') AS IMAGEMNOME,
	                                OBSERVACAO
                                FROM 
	                                OCORRENCIAIMAGEM   
	                            WHERE IDOCORRENCIAIDENTIFICADA = @IDOCORRENCIAIDENTIFICADA ";
                SQL.ParamByName["IDOCORRENCIAIDENTIFICADA"] = IDOcorrencia;
                return SQL.Open<CRM.Entidades.entidades.Ocorrenciaimagem>();
            }
        }

    }
}
