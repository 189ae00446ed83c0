using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ClasseDeProduto: the reads and writes the screens make, through ClasseDeProdutoDAO.
    /// </summary>
    public partial class ClasseDeProdutoBO
    {
        private readonly ClasseDeProdutoDAO ClasseDeProdutoDAO;

        public ClasseDeProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            ClasseDeProdutoDAO = new ClasseDeProdutoDAO(TransactionDB, Controller, LimitResultados);
        }

        public ClasseDeProduto Get(long IDClasseProduto)
        {
            return ClasseDeProdutoDAO.Get(IDClasseProduto);
        }

        public List<ClasseDeProduto> GetList(string IlikeNomeClasseProduto = null, int? Limit = null, long[] listaJaInseridos = null, bool VerificaGrupoEmpresarial = false, bool Ativas = true, long? IDClasseDeProduto = null)
        {
            return ClasseDeProdutoDAO.GetList(IlikeNomeClasseProduto, Limit, listaJaInseridos, VerificaGrupoEmpresarial, Ativas, IDClasseDeProduto);
        }

        public Task<List<ClasseDeProduto>> GetListAtivasByUsuarioAsync(long IDUsuario, string IlikeNomeClasseProduto = null)
        {
            return ClasseDeProdutoDAO.GetListAtivasByUsuarioAsync(IDUsuario, IlikeNomeClasseProduto);
        }

        public ClasseDeProduto GetByProduto(long IDProduto)
        {
            return ClasseDeProdutoDAO.GetByProduto(IDProduto);
        }

        public ClasseDeProduto GetClasseComSuperiores(int Nivel, long IDClasseDeProduto)
        {
            return ClasseDeProdutoDAO.GetClasseComSuperiores(Nivel, IDClasseDeProduto);
        }

        public List<ClasseDeProduto> GetListClasseDeProdutoInferior(long IDClasseDeProduto)
        {
            return ClasseDeProdutoDAO.GetListClasseDeProdutoInferior(IDClasseDeProduto);
        }

        // Machinery classes are kept as a four-level hierarchy of product classes: group, brand,
        // line and family.
        private const int NivelGrupo = 1;
        private const int NivelMarca = 2;
        private const int NivelLinha = 3;
        private const int NivelFamilia = 4;

        /// <summary>
        /// The active machinery groups (top-level classes) of the company group, by description.
        /// </summary>
        public Task<List<ClasseDeProduto>> GetListGruposAsync(string Descricao = null)
        {
            return ClasseDeProdutoDAO.GetListAtivasDoGrupoEmpresarialByNivelAsync(NivelGrupo, null, Descricao);
        }

        /// <summary>
        /// The active brands, under the chosen group when one is given.
        /// </summary>
        public Task<List<ClasseDeProduto>> GetListMarcasAsync(long? idClasseDeProdutoSuperiorEdependente = null, string Descricao = null)
        {
            return ClasseDeProdutoDAO.GetListAtivasDoGrupoEmpresarialByNivelAsync(NivelMarca, idClasseDeProdutoSuperiorEdependente, Descricao);
        }

        /// <summary>
        /// The active lines, under the chosen brand when one is given.
        /// </summary>
        public Task<List<ClasseDeProduto>> GetListLinhasAsync(long? idClasseDeProdutoSuperiorEdependente = null, string Descricao = null)
        {
            return ClasseDeProdutoDAO.GetListAtivasDoGrupoEmpresarialByNivelAsync(NivelLinha, idClasseDeProdutoSuperiorEdependente, Descricao);
        }

        /// <summary>
        /// The active families, under the chosen line when one is given.
        /// </summary>
        public Task<List<ClasseDeProduto>> GetListFamiliasAsync(long? idClasseDeProdutoSuperiorEdependente = null, string Descricao = null)
        {
            return ClasseDeProdutoDAO.GetListAtivasDoGrupoEmpresarialByNivelAsync(NivelFamilia, idClasseDeProdutoSuperiorEdependente, Descricao);
        }
    
        /// <summary>
        /// Form with the name filter called WhereFilter (the supplier screen's class picker).
        /// </summary>
        public List<ClasseDeProduto> GetList(string WhereFilter, int? Limit, long[] listaJaInseridos, bool VerificaGrupoEmpresarial, bool Ativas)
        {
            return GetList(IlikeNomeClasseProduto: WhereFilter, Limit: Limit, listaJaInseridos: listaJaInseridos, VerificaGrupoEmpresarial: VerificaGrupoEmpresarial, Ativas: Ativas, IDClasseDeProduto: null);
        }

        /// <summary>
        /// The classes below the class (all levels), added to the list given, which is returned.
        /// </summary>
        public List<ClasseDeProduto> GetListClasseDeProdutoInferior(long IDClasseDeProduto, List<ClasseDeProduto> ListaClasses)
        {
            ListaClasses ??= new List<ClasseDeProduto>();
            ListaClasses.AddRange(ClasseDeProdutoDAO.GetListClasseDeProdutoInferior(IDClasseDeProduto));
            return ListaClasses;
        }

        /// <summary>
        /// The active classes a sale may take: those under the class given, else the product's
        /// class with its lower classes, else the top-level ones.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetListClasseDeProdutoVendaAsync(long? IDClasseDeProduto, long? IDProduto)
        {
            if (IDClasseDeProduto == null && IDProduto != null)
                IDClasseDeProduto = await ClasseDeProdutoDAO.GetIDClasseDeProdutoByProdutoAsync(IDProduto.Value);
            if (IDClasseDeProduto == null)
                return await ClasseDeProdutoDAO.GetListAtivasDoGrupoEmpresarialSemClasseSuperiorAsync();
            var Lista = new List<ClasseDeProduto>();
            var Classe = await ClasseDeProdutoDAO.GetAsync(IDClasseDeProduto.Value);
            if (Classe != null)
                Lista.Add(Classe);
            Lista.AddRange(ClasseDeProdutoDAO.GetListClasseDeProdutoInferior(IDClasseDeProduto.Value).Where(c => c.Ativo != false));
            return Lista;
        }

        /// <summary>
        /// A machine's classes by level: given a product and no class, the product's class at each
        /// machine level (group, brand, line and family, in that order; null where the level is not
        /// in use or the product's class tree does not reach it). Otherwise the active product
        /// classes of the level below the machine levels in use, under the class given. Without a
        /// level, the classes a sale may take.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetClasseDeProdutoPorNivelAsync(Maquina.NivelMaquinario NivelMaquinario, long? IDClasseDeProduto, long? IDProduto)
        {
            if (NivelMaquinario == null)
                return await GetListClasseDeProdutoVendaAsync(IDClasseDeProduto, IDProduto);
            if (IDClasseDeProduto == null && IDProduto != null)
            {
                // The product's class and its superiors, from the top (level 1) down.
                var Caminho = new List<ClasseDeProduto>();
                for (var IDClasse = await ClasseDeProdutoDAO.GetIDClasseDeProdutoByProdutoAsync(IDProduto.Value); IDClasse != null && Caminho.All(c => c.IDClasseDeProduto != IDClasse);)
                {
                    var Classe = await ClasseDeProdutoDAO.GetAsync(IDClasse.Value);
                    if (Classe == null)
                        break;
                    Caminho.Insert(0, Classe);
                    IDClasse = Classe.IDClasseDeProdutoSuperior;
                }
                return new[] { NivelMaquinario.NivelMaquinaGrupo, NivelMaquinario.NivelMaquinaMarca, NivelMaquinario.NivelMaquinaLinha, NivelMaquinario.NivelMaquinaFamilia }
                    .Select(Nivel => Nivel.HasValue && Nivel.Value >= 1 && Nivel.Value <= Caminho.Count ? Caminho[Nivel.Value - 1] : null).ToList();
            }
            return await ClasseDeProdutoDAO.GetListAtivasDoGrupoEmpresarialByNivelAsync(NivelMaquinario.NivelClasseDeProduto, IDClasseDeProduto);
        }
    }
}
