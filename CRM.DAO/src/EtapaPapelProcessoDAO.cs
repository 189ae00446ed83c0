/*
 * Reads, saves and removes rows of ETAPAPAPELPROCESSO, either by the row's own ID or by every row
 * with a given IDETAPAPROCESSO. Saving turns an ID of -1 into a new ID from the controller before
 * handing the entity to the inherited SaveChanges.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.DAO.utils;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Acesso a Informações da Etapa Papel Processo
    /// </summary>
    public class EtapaPapelProcessoDAO : AbstractDAO<Etapapapelprocesso>
    {
        public EtapaPapelProcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        //Get
        public Etapapapelprocesso Get(long IDEtapaPapelProcesso)
        {
            // Delegates to the inherited GetGeneric primary-key read.
            return GetGeneric(IDEtapaPapelProcesso);
        }

        public List<Etapapapelprocesso> GetListByIDEtapaProcesso(long IDEtapaProcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM ETAPAPAPELPROCESSO WHERE IDETAPAPROCESSO = @IDETAPAPROCESSO";

                oSQL.ParamByName["IDETAPAPROCESSO"] = IDEtapaProcesso;

                // Returns every row for that IDETAPAPROCESSO, with no ordering.
                return oSQL.Open<Etapapapelprocesso>();
            }
        }

        public void Salvar(Etapapapelprocesso Etapapapelprocesso)
        {
            // -1 marks an unsaved entity. Its ID is fetched from Controller.GetNextID using the
            // table name and written onto the entity before SaveChanges, so the caller's object
            // carries the new ID afterwards.
            if (Etapapapelprocesso.idetapapapelprocesso == -1)
                Etapapapelprocesso.idetapapapelprocesso = Controller.GetNextID("ETAPAPAPELPROCESSO");
            SaveChanges(Etapapapelprocesso);
        }


        public void Excluir(long IDEtapapapelprocesso)
        {
            // Delegates to the inherited Remove, with no checks of its own.
            Remove(IDEtapapapelprocesso);
        }

    }

}
