using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class ParceiroBO
    {
        /// <summary>
        /// The partner; its images only with CarregarImagens, its default place (localpadrao)
        /// only with CarregarLocalPadrao.
        /// </summary>
        public Parceiro Get(long IDParceiro, bool CarregarImagens = false, bool CarregarLocalPadrao = false)
        {
            var Parceiro = ParceiroDAO.GetPorID(IDParceiro, !CarregarImagens);
            if (CarregarLocalPadrao && Parceiro?.idLocalPadrao != null)
                Parceiro.localpadrao = new LocalDAO(TransactionDB, Controller).GetPorID(Parceiro.idLocalPadrao.Value);
            return Parceiro;
        }

        public Task<Parceiro> GetAsync(long IDParceiro)
        {
            return ParceiroDAO.GetPorIDAsync(IDParceiro, true);
        }

        /// <summary>
        /// The partner as the information screen and its report show it: without images, with its
        /// default place, its person data (pessoaFisica or pessoaJuridica, by the partner's id) and
        /// the related lists, each item with the records the screen reads through it (a place's city,
        /// restrictions and properties with their plots, herd and possession; an asset's type; a
        /// supplier's supplier, type, season and product class).
        /// </summary>
        public async Task<Parceiro> CarregaInformacoesParceiro(long IDParceiro)
        {
            var Parceiro = await ParceiroDAO.GetPorIDAsync(IDParceiro, true);
            if (Parceiro == null)
                return null;
            if (Parceiro.idLocalPadrao != null)
                Parceiro.localpadrao = await CarregaLocalAsync(await new LocalDAO(TransactionDB, Controller).GetPorIDAsync(Parceiro.idLocalPadrao.Value));
            Parceiro.pessoaFisica = await new PessoaFisicaDAO(TransactionDB, Controller).GetAsyncPorParceiro(IDParceiro);
            Parceiro.pessoaJuridica = await new PessoaJuridicaDAO(TransactionDB, Controller).GetAsyncPorParceiro(IDParceiro);
            Parceiro.listContato = await new ContatoDAO(TransactionDB, Controller).GetListByParceiroAsync(IDParceiro);
            Parceiro.listLocal = await new LocalDAO(TransactionDB, Controller).GetLocaisDoParceiroAsync(IDParceiro);
            foreach (var Local in Parceiro.listLocal)
                await CarregaLocalAsync(Local);
            Parceiro.listSocio = await new ParceiroSocioDAO(TransactionDB, Controller).GetParceiroSocioAsync(IDParceiro);
            Parceiro.listTipoparceiro = await new TipoParceiroDAO(TransactionDB, Controller).GetList_InformacoesParceiroAsync(IDParceiro);
            Parceiro.listBemPatrimonial = await new BemPatrimonialDAO(TransactionDB, Controller).GetListBemPatrimonialByIDParceiroAsync(IDParceiro);
            foreach (var Bem in Parceiro.listBemPatrimonial.Where(b => b.IDTipobempatrimonial.HasValue))
                Bem.TipobempatrimonialEntidade = await new TipoBemPatrimonialDAO(TransactionDB, Controller).GetGenericAsync(Bem.IDTipobempatrimonial.Value);
            Parceiro.listReceita = await new ReceitaDAO(TransactionDB, Controller).GetListByParceiroAsync(IDParceiro);
            Parceiro.listReferencia = await new ReferenciaDAO(TransactionDB, Controller).GetReferenciasByIDParceiroAsync(IDParceiro);
            Parceiro.listPlanoSafra = await new PlanoSafraDAO(TransactionDB, Controller).GetListaPlanoSafraAsync(IDParceiro);
            Parceiro.listObras = await new ObrasDAO(TransactionDB, Controller).GetListaObrasAsync(IDParceiro);
            Parceiro.listMaquina = await new MaquinaDAO(TransactionDB, Controller).GetListByParceiroAsync(IDParceiro, string.Empty);
            Parceiro.listFornecedor = await new ParceiroFornecedorDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro);
            foreach (var Fornecedor in Parceiro.listFornecedor)
            {
                if (Fornecedor.IDFornecedor.HasValue)
                    Fornecedor.FornecedorEntidade = await new FornecedorDAO(TransactionDB, Controller).GetAsync(Fornecedor.IDFornecedor.Value);
                if (Fornecedor.IDTipoFornecedor.HasValue)
                    Fornecedor.TipoFornecedorEntidade = await new TipoFornecedorDAO(TransactionDB, Controller).GetGenericAsync(Fornecedor.IDTipoFornecedor.Value);
                if (Fornecedor.IDSafra.HasValue)
                    Fornecedor.SafraEntidade = await new SafraDAO(TransactionDB, Controller).GetAsync(Fornecedor.IDSafra.Value);
                if (Fornecedor.IDClasseDeProduto.HasValue)
                    Fornecedor.ClasseDeProdutoEntidade = await new ClasseDeProdutoDAO(TransactionDB, Controller).GetAsync(Fornecedor.IDClasseDeProduto.Value);
            }
            return Parceiro;
        }

        /// <summary>
        /// The place with its city (and the city's state), its restrictions and its properties
        /// (each link with its property, the property's unit, plots, herd and possession).
        /// </summary>
        private async Task<Local> CarregaLocalAsync(Local Local)
        {
            if (Local == null)
                return null;
            if (Local.IDCidade.HasValue)
            {
                Local.CidadeEntidade = await new CidadeDAO(TransactionDB, Controller).GetAsync(Local.IDCidade.Value);
                if (Local.CidadeEntidade != null)
                    Local.CidadeEntidade.UnidadefederativaEntidade = await new UnidadeFederativaDAO(TransactionDB, Controller).GetAsync(Local.CidadeEntidade.IDUnidadeFederativa);
            }
            Local.ListaLocalTipoRestricao = await new TipoRestricaoLocalParceiroDAO(TransactionDB, Controller).GetListAsync(Local.IDLocal);
            Local.listVinculoImobiliario = await new VinculoImobiliarioDAO(TransactionDB, Controller).GetListByIDLocalAsync(Local.IDLocal);
            foreach (var Vinculo in Local.listVinculoImobiliario)
            {
                Vinculo.PropriedadeEntidade = await new PropriedadeDAO(TransactionDB, Controller).GetAsync(Vinculo.idpropriedade);
                Vinculo.PropriedadeEntidade.UnidadeDeMedidaEntidade = await new UnidadeDeMedidaDAO(TransactionDB, Controller).GetAsync(Vinculo.PropriedadeEntidade.idunidadedemedida);
                Vinculo.PropriedadeEntidade.PosseEntidade = await new PosseDAO(TransactionDB, Controller).GetAsync(Vinculo.IDVinculoImobiliario);
                Vinculo.PropriedadeEntidade.ListaTalhaoFisico = await new TalhaoFisicoDAO(TransactionDB, Controller).GetListPropriedadeAsync(Local.IDParceiro ?? 0, Vinculo.IDVinculoImobiliario);
                Vinculo.PropriedadeEntidade.ListaVistoriaRebanhoLeiteiro = await new VistoriaRebanhoLeiteiroDAO(TransactionDB, Controller).GetPorIDVinculoImobiliarioAsync(Vinculo.IDVinculoImobiliario);
            }
            return Local;
        }
    }
}
