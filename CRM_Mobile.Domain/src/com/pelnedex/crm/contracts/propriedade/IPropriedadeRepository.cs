using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.tipoarea;
using com.pelnedex.crm.domain.vinculoimobiliario;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.usina;
using System.Threading.Tasks;
using Domain = com.pelnedex.crm.domain;

namespace com.pelnedex.crm.contracts.propriedade
{
    /// <summary>
    /// Contract for properties, property links (vinculos imobiliarios), plots (talhoes), partner
    /// locations, possession and lease records, and sugar-mill group data. Many operations take
    /// both a property id and a property-link id because one property can be linked to more than
    /// one partner location.
    /// </summary>
    public interface IPropriedadeRepository : IRepository<Domain.propriedade.Propriedade>
    {
        #region CRUD

        #region Delete

        /// <returns>
        /// Retornar se deletar o talhao.
        /// </returns>
        /// <param name='idTalhao'>
        /// O id do talhao
        /// </param>
        bool deleteTalhao(long idTalhao);

        /// <summary>
        /// Returns true when the plot has linked records. Callers can use it before deleteTalhao to
        /// decide whether the delete should go ahead.
        /// </summary>
        bool findTalhaoTemVinculo(long idTalhao);

        /// <summary>
        /// Deletion is scoped to a property link as well as a property, so both ids must refer to
        /// the same link.
        /// </summary>
        bool deletePropriedade(long idPropriedade, long idVinculoImobiliario);

        /// <summary>
        /// The parameter is a plot id, so this acts on the link rows of that plot rather than on
        /// one link row chosen by its own id.
        /// </summary>
        bool deleteVinculoImobiliarioTalhao(long idTalhao);
        #endregion

        #region Insert

        /// <summary>
        /// The plural and singular checks take the same arguments but are distinct methods. Each
        /// implementation decides what it counts as a link, so the two are not interchangeable.
        /// </summary>
        bool findPropriedadeTemVinculos(long idPropriedade, long idVinculoImobiliario);
        bool findPropriedadeTemVinculo(long idPropriedade, long idVinculoImobiliario);

        /// <returns>
        /// Insere a propriedade
        /// </returns>
        /// <param name='areaTotal'>
        /// Area total da propriedade
        /// </param>
        /// <param name='descricao'>
        /// Descricao da propriedade
        /// </param>
        /// <param name='distanciaFilial'>
        /// Distancia da filial
        /// </param>
        /// <param name='idUmArea'>
        /// Id da unidade de area da propriedade.
        /// </param>
        /// <param name='idCidade'>
        /// Id cidade da propriedade.
        /// </param>
        /// <param name='latitude'>
        /// Latitude da propriedade.
        /// </param>
        /// <param name='longitude'>
        /// Longitude da propriedade.
        /// </param>
        /// <param name='altitude'>
        /// Altitude da propriedade.
        /// </param>
        /// <param name='CAR'>
        /// CAR da propriedade.
        /// </param>
        /// <param name="idReservatorio">Id do reservatorio.</param>
        long? insertPropriedade(decimal areaTotal, string descricao, decimal? distanciaFilial, long idUmArea, long idCidade,
                                string latitude, string longitude, string altitude, string CAR, long? idReservatorio);

        /// <returns>
        /// Insere de local do produtor.
        /// </returns>
        /// <param name="idParceiro">
        /// Id do parceiro.
        /// </param>
        /// <param name='descricao'>
        /// Descricao do local.
        /// </param>
        /// <param name='idCidade'>
        /// Id cidade da propriedade.
        /// </param>
        /// <param name='latitude'>
        /// Latitude da propriedade.
        /// </param>
        /// <param name='longitude'>
        /// Longitude da propriedade.
        /// </param>
        /// <param name='altitude'>
        /// Altitude da propriedade.
        /// </param>
        long? insertLocal(long idParceiro, string descricao, long idCidade, string latitude, string longitude, string altitude);

        /// <returns>
        /// Insere o tecnico do produtor.
        /// </returns>
        /// <param name="idTecnico">
        /// Id do técnico.
        /// </param>
        /// <param name="idLocal">
        /// Id do local.
        /// </param>
        long? insertTecnicoDoProdutor(long idTecnico, long idLocal);

        /// <returns>
        /// Insere o vinculo.
        /// </returns>
        /// <param name='area'>
        /// A área vinculada da propriedade, local.
        /// </param>
        /// <param name='idPropriedade'>
        /// A Id da propriedade.
        /// </param>
        /// <param name='idUmArea'>
        /// A unidade de área.
        /// </param>
        /// <param name='idLocal'>
        /// O Id do local.
        /// </param>
        /// <param name="areaDap">
        /// A área dap da propriedade.
        /// </param>
        /// <param name='areaPastagem'>
        /// A área de pastagem da propriedade.
        /// </param>
        /// <param name='areaReserva'>
        /// A área de reserva da propriedade.
        /// </param>
        /// <param name='capacidadeSilo'>
        /// A capacidade do silo da propriedade.
        /// </param>
        /// <param name='areaIrrigada'>
        /// A área irrigada da propriedade.
        /// </param>
        /// <param name='areaCultivavel'>
        /// A área cultivável da propriedade.
        /// </param>
        /// <param name="numeroTanques">
        /// O número de de tanques da propriedade (campo na tessa Propriedade).
        /// </param>
        /// <param name="capacidadeTanques">
        /// A capacidade dos tanques de da propriedade (campo na tessa Propriedade).
        /// </param>
        /// <param name="fornecedorCombustivel">
        /// O fornecedor de combustível da propriedade.
        /// </param>
        /// <param name="tanqueProprio">
        /// Possui tanque próprio.
        /// </param>
        /// <param name="tanqueBombeado">
        /// Possui tanque bombeado.
        /// </param>
        long? insertVinculoImobiliario(decimal area, decimal? areaCultivavel, long idPropriedade, long idUmArea, long idLocal,decimal? areaDap,
                                       decimal? areaReserva, decimal? areaPastagem, decimal? capacidadeSilo, decimal? areaIrrigada,
                                       decimal? numeroTanques, decimal? capacidadeTanques, string fornecedorCombustivel, bool? tanqueProprio, bool? tanqueBombeado);

        /// <returns>
        /// Insere a posse.
        /// </returns>
        /// <param name='idPosse'>
        /// Id da posse
        /// </param>
        /// <param name='dataVenda'>
        /// Data da venda da posse
        /// </param>
        void insertPosse(long idPosse, DateTime? dataVenda);

        /// <returns>
        /// Atualiza a posse.
        /// </returns>
        /// <param name='idPosse'>
        /// Id posse a ser atualizada
        /// </param>
        /// <param name='dataVenda'>
        /// Data da venda da posse
        /// </param>
        void updatePosse(long idPosse, DateTime? dataVenda);

        /// <summary>
        /// Insert and update for a lease share the same shape, and both take the lease id from the
        /// caller. dataTermino may be null.
        /// </summary>
        void insertArrendamento(long idArrendamento, DateTime? dataTermino);

        /// <summary>
        /// Keyed by the lease id. It changes only the end date.
        /// </summary>
        void updateArrendamento(long idArrendamento, DateTime? dataTermino);
        #endregion

        #region Update
        /// <returns>
        /// Atualiza a propriedade
        /// </returns>
        /// <param name='idPropriedade'>
        /// Id da propriedade a ser atualizada
        /// </param>
        /// <param name='areaTotal'>
        /// Area total da propriedade
        /// </param>
        /// <param name='descricao'>
        /// Descricao da propriedade
        /// </param>
        /// <param name='distanciaFilial'>
        /// Distancia da filial
        /// </param>
        /// <param name='idCidade'>
        /// Id cidade da propriedade.
        /// </param>
        /// <param name='latitude'>
        /// Latitude da propriedade.
        /// </param>
        /// <param name='longitude'>
        /// Longitude da propriedade.
        /// </param>
        /// <param name='idReservatorio'>
        /// Id reservatorio.
        /// </param>
        bool updatePropriedade(long idPropriedade, decimal areaTotal, string descricao, decimal? distanciaFilial, long idCidade,
                               string longitude, string latitude, string altitude, long? idReservatorio, string CAR);

        /// <returns>
        /// Atualiza de local do produtor.
        /// </returns>
        /// <param name="idLocal">
        /// Id do local.
        /// </param>
        /// <param name='descricao'>
        /// Descricao do local.
        /// </param>
        /// <param name='idCidade'>
        /// Id cidade da propriedade.
        /// </param>
        void updateLocal(long idLocal, string descricao, long idCidade);

        /// <returns>
        /// Atualiza o vinculo imobiliario.
        /// </returns>
        /// <param name="idVinculoImobiliario">
        /// Id do vinculo imobiliario.
        /// </param>
        /// <param name='area'>
        /// A área vinculada da propriedade, local.
        /// </param>
        /// <param name="areaDap">
        /// A área dap da propriedade.
        /// </param>
        /// <param name='areaPastagem'>
        /// A área de pastagem da propriedade.
        /// </param>
        /// <param name='areaReserva'>
        /// A área de reserva da propriedade.
        /// </param>
        /// <param name='capacidadeSilo'>
        /// A capacidade do silo da propriedade.
        /// </param>
        /// <param name='areaIrrigada'>
        /// A área irrigada da propriedade.
        /// </param>
        /// <param name='areaCultivavel'>
        /// A área cultivável da propriedade.
        /// </param>
        /// <param name="numeroTanques">
        /// O número de de tanques da propriedade (campo na tessa Propriedade).
        /// </param>
        /// <param name="capacidadeTanques">
        /// A capacidade dos tanques de da propriedade (campo na tessa Propriedade).
        /// </param>
        /// <param name="fornecedorCombustivel">
        /// O fornecedor de combustível da propriedade.
        /// </param>
        /// <param name="tanqueProprio">
        /// Possui tanque próprio.
        /// </param>
        /// <param name="tanqueBombeado">
        /// Possui tanque bombeado.
        /// </param>
        void updateVinculoImobiliario(long idVinculoImobiliario, decimal area, decimal? areaCultivavel,
                                      long idLocal,decimal? areaDap, decimal? areaPastagem, decimal? areaReserva, decimal? capacidadeSilo,
                                      decimal? areaIrrigada, decimal? numeroTanques, decimal? capacidadeTanques,string fornecedorCombustivel, 
                                      bool? tanqueProprio, bool? tanqueBombeado);
        #endregion
        #region Talhao
            /// <returns>
            /// Insere o Talhão.
            /// </returns>
            /// <param name='descricao'>
            /// A descrição do talhão.
            /// </param>
            /// <param name='area'>
            /// A área do talhão .
            /// </param>
            /// <param name='idUMArea'>
            /// O id da unidade de medida da área.
            /// </param>
            /// <param name='idTipoArea'>
            /// O id do tipo de área usado no talhão.
            /// </param>
            /// <param name='cultivavel'>
            /// Área do talhão disponível para ser cultivada.
            /// </param>
            long? insertTalhao(string descricao, decimal area, long idUMArea, long? idTipoArea, decimal cultivavel);

            /// <returns>
            /// Atualiza o Talhão.
            /// </returns>
            /// <param name='descricao'>
            /// A descrição do talhão.
            /// </param>
            /// <param name='area'>
            /// A área do talhão .
            /// </param>
            /// <param name='idTalhao'>
            /// O id do talhão.
            /// </param>
            /// <param name='idTipoArea'>
            /// O id do tipo de área usado no talhão.
            /// </param>
            /// <param name='cultivavel'>
            /// Área do talhão disponível para ser cutlivada.
            /// </param>
            void updateTalhao(long idTalhao, string descricao, decimal area, long? idTipoArea, decimal cultivavel);

            /// <returns>
            /// Insere o vinculo imobiliario do talhao.
            /// </returns>
            /// <param name='idTalhao'>
            /// O id do talhao.
            /// </param>
            /// <param name='idVinculoImobiliario'>
            /// O id do vinculo imobiliario.
            /// </param>
            long? insertVinculoImobiliarioTalhao(long idTalhao, long idVinculoImobiliario);
        #endregion

        #endregion

        /// <returns>
        /// Retorna a área cultivável de acordo com o id ddo parceiro.
        /// </returns>
        /// <param name='idParceiro'>
        /// Retorna o ID do Parceiro Grupo.
        /// </param>
        /// <param name='idPropriedade'>
        /// A Id da propriedade.
        /// </param>
        decimal findAreaCultivavelDoProdutor(long idParceiro, long idPropriedade);
        /// <returns>
        /// Retorna a área cultivável de acordo com o id ddo parceiro.
        /// </returns>
        /// <param name='idParceiro'>
        /// Retorna o ID do Parceiro Grupo.
        /// </param>
        decimal findAreaCultivavelDoProdutor(long idParceiro);

        /// <returns>
        /// Retorna a área cultivável do parceiro atual.
        /// </returns>
        /// <param name='idParceiro'>
        /// Retorna o ID do parceiro.
        /// </param>
        /// <param name='idPropriedade'>
        /// Retorna o ID da propriedade.
        /// </param>
        decimal findAreaCultivavelDaPropriedade(long idParceiro, long idPropriedade);

        /// <returns>
        /// Retorna a área total do produtores do grupo ou de um parceiro
        /// </returns>
        /// <param name='idPropriedade'>
        /// Retorna o ID da propriedade.
        /// </param>
        decimal findAreaTotalProdutores(long idPropriedade, long? idVinculoImobiliario);

        /// <summary>
        /// Retorna a area total de talhoes da propriedade
        /// </summary>
        /// <param name="idPropriedade">Id da Propriedade</param>
        /// <param name="idTalhao">Id do Talhão</param>
        /// <returns>
        /// Retorna area total de talhoes da propriedade
        /// </returns>
        decimal findAreaTotalTalhao(long idPropriedade, long? idTalhao = null);

        /// <summary>
        /// Retorna a area total de talhoes da propriedade e do Parceiro
        /// </summary>
        /// <param name="idPropriedade">Id da Propriedade</param>
        /// <returns>
        /// Retorna area total de talhoes da propriedade informada do parceiro informado
        /// </returns>
        decimal findAreaTotalTalhaoProdutor(long idPropriedade,long idParceiro, long? idTalhao = null);

        /// <summary>
        /// Retorna a area cultivavel de talhoes da propriedade
        /// </summary>
        /// <param name="idPropriedade">Id da Propriedade</param>
        /// <returns>
        /// Retorna area cultivavel de talhoes da propriedade informada do parceiro informado
        /// </returns>
        decimal findAreaCultivavelTotalTalhaoProdutor(long idPropriedade, long idParceiro, long? idTalhao = null);

        /// <returns>
        /// Retorna a lista de tipo de área.
        /// </returns>
        List<TipoArea> findTipoArea();

        /// <returns>
        /// Retorna uma lista de propriedade onde é possível filtrar por parceiro.
        /// </returns>
        /// <param name='idParceiro'>
        /// Id parceiro.
        /// </param>
        List<Domain.propriedade.Propriedade> findPropriedadesDoParceiro(long idParceiro, bool porParceiroSuperior, bool exibirRestritas = false);

        /// <returns>
        /// Retorna uma lista de propriedade referente ao produtor atual
        /// Se Parceiro é Cliente a busca é na tabela PropriedadeGrupoUsina
        /// Se Parceiro é Produtor a busca é PropriedadeHistorico
        /// </returns>
        /// <param name='idParceiro'>
        /// Id parceiro passado sempre o produtor atual
        /// </param>
        List<Domain.propriedade.Propriedade> findPropriedadesDoPlanoPlantio(long idParceiro);

        /// <returns>
        /// Retorna uma lista de propriedade onde é possível filtrar por parceiro.
        /// </returns>
        /// <param name='order'>
        /// Order.
        /// </param>
        /// <param name='idParceiro'>
        /// Id parceiro. Caso não seja passado a pesquisa será de todas as propriedades.
        /// </param>
        List<Domain.propriedade.Propriedade> findPropriedades(string order, long? idParceiro);

        /// <returns>
        /// Retorna as propriedades por página.
        /// </returns>
        /// <param name='order'>
        /// Order da propriedade.
        /// </param>
        /// <param name='idParceiro'>
        /// Id do parceiro. Caso esteja sem parceiro traz todas as propriedades da base.
        /// </param>
        /// <param name="startRowIndex">Posição da linha inicial, já com filtro caso exista</param>
        List<Domain.propriedade.Propriedade> findPropriedades(string order, long? idParceiro, int startRowIndex, int maximumRows = 40);

        /// <summary>
        /// Scoped by partner as well as property, so the list holds the plots of that partner on
        /// the property.
        /// </summary>
        List<Talhao> findTalhaoDaPropriedade(long idPropriedade, long idParceiro);

        /// <summary>
        /// Unlike the lookup above, this one returns the plots through a property-link id.
        /// </summary>
        List<Talhao> findTalhaoDoVinculoImobiliario(long idVinculoImobiliario);

        /// <summary>
        /// Returns a single plot looked up by its own id.
        /// </summary>
        Talhao findTalhao(long idTalhao);

        /// <summary>
        /// The synchronous and Async variants take the same arguments. Keep each pair in step when
        /// either signature changes.
        /// </summary>
        VinculoImobiliario findVinculoDoGrupoNaoBloqueadas(long idVinculoImobiliario);

        /// <summary>
        /// Async counterpart of findVinculoDoGrupoNaoBloqueadas. It returns the result through a
        /// Task.
        /// </summary>
        Task<VinculoImobiliario> findVinculoDoGrupoNaoBloqueadasAsync(long idVinculoImobiliario);

        /// <summary>
        /// Keyed by a property id, whereas the method above is keyed by a property-link id. Both
        /// return a VinculoImobiliario.
        /// </summary>
        VinculoImobiliario findPropriedadeDoGrupoNaoBloqueadas(long idPropriedade);

        /// <summary>
        /// Async counterpart of findPropriedadeDoGrupoNaoBloqueadas. It returns the result through
        /// a Task.
        /// </summary>
        Task<VinculoImobiliario> findPropriedadeDoGrupoNaoBloqueadasAsync(long idPropriedade);

        /// <summary>
        /// Resolves the property that owns the given property link.
        /// </summary>
        Domain.propriedade.Propriedade GetPorIDVinculoImobiliario(long IDVinculoImobiliario);

        /// <summary>
        /// Atualiza a propriedade
        /// </summary>
        /// <returns>
        /// O id da propriedade atualizada.
        /// </returns>
        /// <param name='idPropriedade'>
        /// Id da propriedade.
        /// </param>
        /// <param name='longitude'>
        /// Longitude.
        /// </param>
        /// <param name='latitude'>
        /// Latitude.
        /// </param>
        /// <param name='altitude'>
        /// Altitude.
        /// </param>
        long updatePontosPropriedade(long idPropriedade, string longitude, string latitude, string altitude);

        /// <returns>
        /// Retorna uma propriedade de acordo com o id da propriedade.
        /// </returns>
        /// <param name='idPropriedade'>
        /// Id da propriedade.
        /// </param>
        Domain.propriedade.Propriedade findPropriedade(long idPropriedade);

        /// <summary>
        /// Gets the por identifier asynchronous.
        /// </summary>
        /// <param name="IDPropriedade">Identifier propriedade.</param>
        /// <returns>Propriedade da propriedade requerida</returns>
        Task<Domain.propriedade.Propriedade> GetPorIDAsync(long IDPropriedade);

        #region USINA
        /// <summary>
        /// Verifica se possui pelo menos um parceiro com o tipo USINA
        /// </summary>
        bool PossuiTipoUsina(long idParceiro);

        /// <summary>
        /// Retorna a lista de Usinas.
        /// </summary>
        /// <returns>
        /// Retorna a lista de usinas.
        /// </returns>
        List<Usina> findUsina();

        /// <summary>
        /// Busca um grupo usina
        /// </summary>
        /// <param name="idPropriedade">Id da propriedade.</param>
        GrupoUsina findGrupoUsina(long idPropriedade);

        /// <returns>
        /// Insere o dados de Propriedade do Grupo Usina
        /// </returns>
        /// <param name='idPropriedade'>
        /// Id Propriedade.
        /// </param>
        /// <param name='idGrupoUsina'>
        /// Id do GRupo.
        /// </param>
        /// <param name='areaTotal'>
        /// Area Total.
        /// </param>
        /// <param name='areaUsina'>
        /// Area Usina.
        /// </param>
        /// <param name='areaFornecedoresCana'>
        /// Area Fornecedore Cana.
        /// </param>
        /// <param name='numeroFornecedoresCana'>
        /// Numero Fornecedores Cana.
        /// </param>        
        /// <param name='MoagemAnual'>
        /// Moagem Anual
        /// </param>
        /// <param name='producaoEtanol'>
        /// producao de Etanol
        /// </param>
        /// <param name='producaoEtanolAnidro'>
        /// producao de Etanol Anidro
        /// </param>
        /// <param name='producaoEtanolHidratado'>
        /// producao de Etanol Hidratado
        /// </param>
        /// <param name='producaoAcucar'>
        /// producao de Acucar
        /// </param>
        /// <param name='producaoAcucarTon'>
        /// producao de Acucar Toneladas
        /// </param>
        /// <param name='geracaoEnergia'>
        /// geração de Energia
        /// </param>
        /// <param name='geracaoEnergiaKws'>
        /// geração de Energia kws
        /// </param>         
        long? insertPropriedadeGrupoUsina(long idPropriedade, long idGrupoUsina, decimal areaTotal, decimal areaUsina,
                                          decimal areaFornecedoresCana, decimal numeroFornecedoresCana, decimal MoagemAnual,
                                          bool producaoEtanol, decimal? producaoEtanolAnidro, decimal? producaoEtanolHidratado,
                                          bool producaoAcucar, decimal? producaoAcucarTon, bool geracaoEnergia, decimal? geracaoEnergiaKws);

        /// <returns>
        /// Atualiza o dados de Propriedade do Grupo Usina
        /// </returns>
        /// <param name='idPropriedadeGrupoUsina'>
        /// Id da Propriedade do Grupo Usina.
        /// </param>
        /// <param name='idGrupoUsina'>
        /// Id do GRupo.
        /// </param>
        /// <param name='areaTotal'>
        /// Area Total.
        /// </param>
        /// <param name='areaUsina'>
        /// Area Usina.
        /// </param>
        /// <param name='areaFornecedoresCana'>
        /// Area Fornecedore Cana.
        /// </param>
        /// <param name='numeroFornecedoresCana'>
        /// Numero Fornecedores Cana.
        /// </param>        
        /// <param name='MoagemAnual'>
        /// Moagem Anual
        /// </param>
        /// <param name='producaoEtanol'>
        /// producao de Etanol
        /// </param>
        /// <param name='producaoEtanolAnidro'>
        /// producao de Etanol Anidro
        /// </param>
        /// <param name='producaoEtanolHidratado'>
        /// producao de Etanol Hidratado
        /// </param>
        /// <param name='producaoAcucar'>
        /// producao de Acucar
        /// </param>
        /// <param name='producaoAcucarTon'>
        /// producao de Acucar Toneladas
        /// </param>
        /// <param name='geracaoEnergia'>
        /// geração de Energia
        /// </param>
        /// <param name='geracaoEnergiaKws'>
        /// geração de Energia kws
        /// </param>         
        bool updatePropriedadeGrupoUsina(long idPropriedadeGrupoUsina, long idGrupoUsina, decimal areaTotal, decimal areaUsina,
                                         decimal areaFornecedoresCana, decimal numeroFornecedoresCana, decimal MoagemAnual,
                                         bool producaoEtanol, decimal? producaoEtanolAnidro, decimal? producaoEtanolHidratado,
                                         bool producaoAcucar, decimal? producaoAcucarTon, bool geracaoEnergia, decimal? geracaoEnergiaKws);

        /// <returns>
        /// Insere o dados de Propriedade Histórico do Grupo Usina
        /// </returns>
        /// <param name='idPropriedadeGrupoUsina'>
        /// Id da Propriedade do Grupo Usina.
        /// </param>
        /// <param name='idPropriedade'>
        /// Id Propriedade.
        /// </param>
        /// <param name='idGrupoUsina'>
        /// Id do GRupo.
        /// </param>
        /// <param name='areaTotal'>
        /// Area Total.
        /// </param>
        /// <param name='areaUsina'>
        /// Area Usina.
        /// </param>
        /// <param name='areaFornecedoresCana'>
        /// Area Fornecedore Cana.
        /// </param>
        /// <param name='numeroFornecedoresCana'>
        /// Numero Fornecedores Cana.
        /// </param>        
        /// <param name='MoagemAnual'>
        /// Moagem Anual
        /// </param>
        /// <param name='producaoEtanol'>
        /// producao de Etanol
        /// </param>
        /// <param name='producaoEtanolAnidro'>
        /// producao de Etanol Anidro
        /// </param>
        /// <param name='producaoEtanolHidratado'>
        /// producao de Etanol Hidratado
        /// </param>
        /// <param name='producaoAcucar'>
        /// producao de Acucar
        /// </param>
        /// <param name='producaoAcucarTon'>
        /// producao de Acucar Toneladas
        /// </param>
        /// <param name='geracaoEnergia'>
        /// geração de Energia
        /// </param>
        /// <param name='geracaoEnergiaKws'>
        /// geração de Energia kws
        /// </param>         
        long? insertPropriedadeGrupoUsinaHistorico(long idPropriedadeGrupoUsina, long idPropriedade, long idGrupoUsina, decimal areaTotal, decimal areaUsina,
                                          decimal areaFornecedoresCana, decimal numeroFornecedoresCana, decimal MoagemAnual,
                                          bool producaoEtanol, decimal? producaoEtanolAnidro, decimal? producaoEtanolHidratado,
                                          bool producaoAcucar, decimal? producaoAcucarTon, bool geracaoEnergia, decimal? geracaoEnergiaKws);
        #endregion

        /// <summary>
        /// Verifica se existe o local da propriedade para o parceiro.
        /// </summary>
        /// <param name="IDLocal">Id do local.</param>
        /// <param name="IDParceiro">Id do parceiro.</param>
        /// <param name="IDVinculoImobiliario">Id do vinculo imobiliario.</param>
        bool ExisteLocalPropriedade(long IDLocal, long IDParceiro, long IDVinculoImobiliario);
    }
}
