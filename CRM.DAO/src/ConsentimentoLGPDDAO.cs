/*
 * Reads, saves and deletes LGPD consent records in CONSENTIMENTOLGPD. The filtered list matches a
 * consent by partner or by contact, can be narrowed to consents in force today, and returns the
 * newest first. Salvar fills in ID, creator and creation time only for records that the generic
 * existence check does not find, then persists through SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ConsentimentoLGPDDAO : AbstractDAO<ConsentimentoLGPD>
    {
        public ConsentimentoLGPDDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<ConsentimentoLGPD> GetListByIdParceiroOuIDContato(long IdParceiro, long IDContato, bool SomenteVigentes = false)
        {
            using (var Query = Contexto.Util
                .SQLQueryNewInstance(this.TransactionDB))
            {
                Query.SQL = $@"  SELECT 
                                    {GetStringPersistableAttributes("C")}
                                FROM
                                    CONSENTIMENTOLGPD C
                                WHERE (C.IDPARCEIRO = @IDPARCEIRO OR C.IDCONTATO = @IDCONTATO)
                               ";

                // With SomenteVigentes, a consent counts when today lies within its validity
                // range, both ends included. A null end date is replaced by today, so open-ended
                // consents stay active: one that started yesterday with no end is kept, and one
                // starting tomorrow is not.
                if (SomenteVigentes)
                {
                    Query.SQL += " AND CURRENT_DATE BETWEEN DATE(C.DATAINICIOVIGENCIA) AND COALESCE(DATE(C.DATAFIMVIGENCIA), CURRENT_DATE)";
                }
                Query.SQL += "ORDER BY C.DATAHORACADASTRO DESC";

                Query.ParamByName["IDPARCEIRO"] = IdParceiro;
                Query.ParamByName["IDCONTATO"] = IDContato;

                return Query.Open<ConsentimentoLGPD>();
            }
        }

        public ConsentimentoLGPD Get(long IdConsentimento)
        {
            return GetGeneric(IdConsentimento);
        }

        public List<ConsentimentoLGPD> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"  SELECT 
                                    {GetStringPersistableAttributes("C")}
                                FROM
                                    CONSENTIMENTOLGPD C ";

                return oSQL.Open<ConsentimentoLGPD>();
            }
        }

        public void Salvar(ConsentimentoLGPD ConsentimentoLGPD)
        {
            // New records get their ID from the controller's sequence named ConsentimentoLGPD
            // before SaveChanges runs, while existing records keep their stored ID, creator and
            // creation time.
            if (!this.GetGenericExists(ConsentimentoLGPD))
            {
                ConsentimentoLGPD.IdConsentimentoLGPD = DralaTraController.Instance.GetNextID("ConsentimentoLGPD");
                ConsentimentoLGPD.IdUsuarioCadastro = Contexto.Instance.IDUsuario;
                ConsentimentoLGPD.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            this.SaveChanges(ConsentimentoLGPD);
        }

        public void Remover(long IDConsentimentoLGPD)
        {
            this.Remove(IDConsentimentoLGPD);
        }
    }
}
