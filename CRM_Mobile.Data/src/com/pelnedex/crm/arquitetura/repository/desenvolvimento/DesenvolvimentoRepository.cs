/*
 * Lists the active development entries of one business group, ordered by description, through one
 * lazily created shared instance that runs a parameterised query on the Repository base.
 */
using com.pelnedex.crm.contracts.desenvolvimento;
using com.pelnedex.crm.domain.desenvolvimento;
using System;
using System.Collections.Generic;


namespace com.pelnedex.crm.arquitetura.repository.desenvolvimento
{
    public class DesenvolvimentoRepository : Repository, IDesenvolvimentoRepository
    {
        private static DesenvolvimentoRepository _Instance;

        public static DesenvolvimentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DesenvolvimentoRepository();
                }

                return _Instance;
            }
        }

        public List<Desenvolvimento> findDesenvolvimentos(long idGrupoEmpresarial)
        {
            // Values bind to the placeholders in order: the group id, then 1, so only rows with
            // ATIVO = 1 are returned.
            object[] parameter = new Object[] { idGrupoEmpresarial, 1 };
            return Select<Desenvolvimento>("SELECT IDDESENVOLVIMENTO, DESCRICAO FROM DESENVOLVIMENTO WHERE IDGRUPOEMPRESARIAL = ? AND ATIVO = ?", parameter, " ORDER BY DESCRICAO");
        }

    }
}
