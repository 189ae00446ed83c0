/*
 * Stores and lists DocumentoLGPD records, filtered by branch, business group and validity period.
 * Two lookups take their branch and group from Contexto.Instance, and one takes them as arguments.
 * Salvar fills in a new record's keys and scope before handing it to SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class DocumentoLGPDDAO : AbstractDAO<DocumentoLGPD>
    {
        public DocumentoLGPDDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns the documents tied to this exact branch and group pair. It also returns every
        /// document whose TIPODOCUMENTO is 1 or 2, whatever its branch, group or dates.
        /// </summary>
        public List<DocumentoLGPD> GetListByIDFilialEIDGrupoEmpresarial(long iDFilial, long iDGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                // The OR sits outside the parentheses, so type 1 and 2 rows bypass the branch and
                // group filter completely.
                oSQL.SQL = $@"  SELECT 
                                    { GetStringPersistableAttributes("D") }
                                FROM
                                    DOCUMENTOLGPD D
                                WHERE (D.IDFILIAL = @IDFILIAL AND D.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL)
                                       OR TIPODOCUMENTO IN(1, 2) ";

                oSQL.ParamByName["IDFILIAL"] = iDFilial;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = iDGrupoEmpresarial;

                return oSQL.Open<DocumentoLGPD>();
            }
        }

        public List<DocumentoLGPD> GetListVigentes()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                // DATE() drops the time of day. A null end date is replaced by CURRENT_DATE, so
                // open-ended documents count as in force from their start date onward.
                oSQL.SQL = $@"  SELECT 
                                    { GetStringPersistableAttributes("D") }
                                FROM
                                    DOCUMENTOLGPD D
                                WHERE D.IDFILIAL = @IDFILIAL
                                      AND D.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                      AND CURRENT_DATE BETWEEN DATE(D.DATAINICIOVIGENCIA) AND COALESCE(DATE(D.DATAFIMVIGENCIA), CURRENT_DATE)";

                // Branch and group come from the current session, so the result depends on who is
                // logged in.
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                
                return oSQL.Open<DocumentoLGPD>();
            }
        }

        /// <summary>
        /// Same validity rule as GetListVigentes, but scoped only by the session's group, so
        /// documents of every branch in that group are returned.
        /// </summary>
        public List<DocumentoLGPD> GetListDocumentosLGPD()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                oSQL.SQL = $@"  SELECT 
                                    { GetStringPersistableAttributes("D") }
                                FROM
                                    DOCUMENTOLGPD D
                                WHERE D.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                      AND CURRENT_DATE BETWEEN DATE(D.DATAINICIOVIGENCIA) AND COALESCE(DATE(D.DATAFIMVIGENCIA), CURRENT_DATE)";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                
                return oSQL.Open<DocumentoLGPD>();
            }
        }

        public void Salvar(DocumentoLGPD DocumentoLGPD)
        {
            // Only records that are not yet stored get a new ID, the next CODIGO, and the
            // session's branch and group. Existing records keep their values.
            if(!GetGenericExists(DocumentoLGPD))
            {
                // The IDs come from DralaTraController.Instance, not from the Controller given to
                // the constructor.
                DocumentoLGPD.IDDocumentoLGPD = DralaTraController.Instance.GetNextID("DOCUMENTOLGPD");
                DocumentoLGPD.Codigo = (long)DralaTraController.Instance.GetProxCodigo("DOCUMENTOLGPD", "CODIGO");
                DocumentoLGPD.IDFilial = Contexto.Instance.IDFilial;
                DocumentoLGPD.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }

            SaveChanges(DocumentoLGPD);
        }

        public void Remover(long IDDocumentoLGPD)
        {
            Remove(IDDocumentoLGPD);
        }
    }
}
