using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class FilialBO
    {
        /// <summary>
        /// The branch with its company and business group (the session's branch, ContextoUtil);
        /// with CarregarLocal, also its address (Local), as the reports print it.
        /// </summary>
        public Filial Get(long IDFilial, bool CarregarLocal)
        {
            var Filial = FilialDAO.Get(IDFilial);
            if (Filial != null)
            {
                CarregarEmpresa(Filial);
                // the branch's name is its place's (L.DESCRICAO AS DESCRICAOFILIAL in the branch lists)
                Filial.DescricaoFilial = new LocalDAO(TransactionDB, Controller).GetGeneric(Filial.IDLocal)?.Descricao;
            }
            if (CarregarLocal && Filial != null)
                Filial.LocalEntidade = GetLocalCompleto(Filial.IDLocal);
            return Filial;
        }

        public async Task<Filial> GetAsync(long IDFilial, bool CarregarLocal)
        {
            var Filial = await FilialDAO.GetAsync(IDFilial);
            if (Filial != null)
            {
                CarregarEmpresa(Filial);
                // the branch's name is its place's (L.DESCRICAO AS DESCRICAOFILIAL in the branch lists)
                Filial.DescricaoFilial = new LocalDAO(TransactionDB, Controller).GetGeneric(Filial.IDLocal)?.Descricao;
            }
            if (CarregarLocal && Filial != null)
                Filial.LocalEntidade = GetLocalCompleto(Filial.IDLocal);
            return Filial;
        }

        /// <summary>
        /// The company is the EMPRESA row of the branch's partner (EMPRESA.IDPARCEIRO, as the
        /// branch lists join it); a branch with no such row keeps 0.
        /// </summary>
        private void CarregarEmpresa(Filial Filial)
        {
            var Empresa = new EmpresaDAO(TransactionDB, Controller).Get(Filial.IDParceiro);
            if (Empresa == null)
                return;
            Filial.IDEmpresa = Filial.IDParceiro;
            Filial.IDGrupoEmpresarial = Empresa.IDGrupoEmpresarial ?? 0;
        }

        /// <summary>
        /// The branch the session is working in.
        /// </summary>
        public Task<Filial> GetFilialContextoAsync()
        {
            return FilialDAO.GetAsync(Contexto.Instance.IDFilial);
        }

        /// <summary>
        /// The user's branches; with ConsiderarPerfilAcessoFilial only those his branch access
        /// profile also allows.
        /// </summary>
        public List<Filial> GetFiliaisVinculadasAoUsuario(long IDUsuario, bool ConsiderarPerfilAcessoFilial)
        {
            return ConsiderarPerfilAcessoFilial
                ? FilialDAO.GetFiliaisVinculadasAoUsuarioEPerfilAcessoFilial(IDUsuario)
                : FilialDAO.GetFiliaisVinculadasAoUsuario(IDUsuario);
        }

        private Local GetLocalCompleto(long IDLocal)
        {
            return new LocalDAO(TransactionDB, Controller).GetPorID(IDLocal);
        }
    }
}
