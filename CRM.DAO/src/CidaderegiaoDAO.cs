/*
 * Saves Cidaderegiao entities through the base class's SaveChanges. Salvar and SalvarAsync are
 * declared with new, not override, so a call through an AbstractDAO<Cidaderegiao> reference still
 * runs the base version.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using CRM.DAO.utils;
using CRM.Entidades;
using System.Threading.Tasks;
using CRM.DAO.utils.Attributes;

namespace CRM.DAO.dao
{
    public class CidaderegiaoDAO : AbstractDAO<Cidaderegiao>
    {
        public CidaderegiaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public new void Salvar(Cidaderegiao Cidaderegiao)
        {
            SaveChanges(Cidaderegiao);
        }

        public new async Task SalvarAsync(Cidaderegiao Cidaderegiao)
        {
            await SaveChangesAsync(Cidaderegiao);
        }

    }
}
