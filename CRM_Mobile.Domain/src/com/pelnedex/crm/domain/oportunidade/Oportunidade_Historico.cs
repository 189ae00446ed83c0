using System;
using System.Collections.Generic;
using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Classe que Representa o Histórico de uma Oportunidade
    /// </summary>
    public class Oportunidade_Historico
    {

        /// <summary>
        /// Chave Primária do Histórico da Oportunidade
        /// </summary>
        [Column("IDOPORTUNIDADE_HISTORICO")]
        public long IDOportunidade_Historico { get; set; }

        /// <summary>
        /// Data e Hora da Registro de um Histórico
        /// </summary>
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; } 

        /// <summary>
        /// Chave Primária do Usuário que realizou a alteração
        /// </summary>
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        /// <summary>
        /// Tipo da Operação efetuada na Alteração do Item Histórico
        /// </summary>
        [Column("TIPO_OPERACAO")]
        public int TipoOperacao { get; set; }

        /// <summary>
        /// Valor Anterior do Item alterado
        /// </summary>
        [Column("VALOR_ANTERIOR")]
        public string ValorVelho { get; set; }

        /// <summary>
        /// Valor Alterado do Item Anterior
        /// </summary>
        [Column("VALOR_ATUAL")]
        public string ValorNovo { get; set; }

        /// <summary>
        /// Nome do Usuario que realizou a alteração
        /// </summary>
        [Column("USUARIO")]
        public string NomeUsuario { get; set; }

        /// <summary>
        /// Id do Objeto Anterior
        /// </summary>
        [Column("IDOBJETO")]
        public long? idObjeto { get; set; }

        /// <summary>
        /// Tipo do Registro do Histórico
        /// </summary>
        [Column("TIPO_REGISTRO")]
        public string tipoRegistro { get; set; }

        /// <summary>
        /// Empenhado se a Atividade Foi Realizada
        /// </summary>
        [Column("REALIZADA")]
        public int realizado { get; set; }

        /// <summary>
        /// Empenhando se a Atividade foi Cancelada
        /// </summary>
        [Column("CANCELADA")]
        public int cancelada { get; set; }
        
        /// <summary>
        /// Indica a origem do Serviço
        /// </summary>
        [Column("ORIGEM")]
        public decimal origem { get; set; }

        /// <summary>
        /// Indica o Título
        /// </summary>
        public string titulo { get; set; }

        /// <summary>
        /// Lista com os serviços
        /// </summary>
        public List<string> ServicoIcons { get; set; }

        /// <summary>
        /// Metodo para exibir o Historico de Oportunidade
        /// </summary>
        public override string ToString()
        {
            // string.Format prints ServicoIcons through the List's own ToString, which gives the
            // type name and not the icons. The fields titulo, realizado, cancelada and origem are
            // not included in this text.
            return string.Format("[Oportunidade_Historico: IDHistorico={0}, DataHora={1}, IDUsuario={2}, TipoOperacao={3}, ValorVelho={4}, ValorNovo={5}, NomeUsuario={6}, idObjeto={7}, tipoRegistro={8}, ServicoIcons={9}]", IDOportunidade_Historico, DataHora, IDUsuario, TipoOperacao, ValorVelho, ValorNovo, NomeUsuario, idObjeto, tipoRegistro, ServicoIcons);
        }
    }

    /// <summary>
    /// Both lists start as null, so callers must check for null before iterating.
    /// </summary>
    public class TimeLineOportunidade
    {
        /// <summary>
        /// LinhaDoTempo and Historico are filled separately, and either can remain null while the
        /// other has items.
        /// </summary>
        public List<LinhaDoTempoOportunidade> LinhaDoTempo { get; set; } = null;
        public List<Oportunidade_Historico> Historico { get; set; } = null;
    }

}
