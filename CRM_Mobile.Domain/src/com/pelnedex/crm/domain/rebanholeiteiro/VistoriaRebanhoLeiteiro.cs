/*
 * Maps one dairy herd inspection row through sqlite-net Column attributes, tied to a service, a
 * land link and a property. It holds herd counts, unit weight, optional animal type and production
 * system, and cadastro and alteration dates. The primary key starts at -1; RebanhoLeiteiro rows
 * point back to it through IDVistoriaRebanhoLeiteiro.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class VistoriaRebanhoLeiteiro
    {
        /// <summary>
        /// A new object carries -1 until an id is set or read from a row.
        /// </summary>
        [PrimaryKey]
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; } = -1;

        [Column("IDATENDIMENTO")]
        public long IDAtendimento { get; set; }

        [Column("IDSISTEMAPRODUCAO")]
        public long? IDSistemaProducao { get; set; }

        [Column("IDVINCULOIMOBILIARIO")]
        public long IDVinculoImobiliario { get; set; }

        /// <summary>
        /// Non-nullable int, so an unset weight reads 0.
        /// </summary>
        [Column("PESOUNIDADEANIMAL")]
        public int PesoUnidadeAnimal { get; set; }

        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [Column("DATAALTERACAO")]
        public DateTime DataAlteracao { get; set; }


        [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }

        [Column("DESCRICAO_PROPRIEDADE")]
        public string Descricao_Propriedade { get; set; }

        /// <summary>
        /// Plantel, Plantel_Animais and Plantel_Lactantes are separate columns; nothing here keeps
        /// them consistent with each other.
        /// </summary>
        [Column("PLANTEL")]
        public int Plantel { get; set; }

        [Column("PLANTEL_ANIMAIS")]
        public int Plantel_Animais { get; set; }

        [Column("PLANTEL_LACTANTES")]
        public int Plantel_Lactantes { get; set; }

        [Column("IDTIPOANIMAL")]
        public long? IDTipoAnimal { get; set; }

        [Column("DESCRICAO_TIPOANIMAL")]
        public string Descricao_TipoAnimal { get; set; }

        [Column("DESCRICAO_SISTEMAPRODUCAO")]
        public string Descricao_SistemaProducao { get; set; }


        /// <summary>
        /// Builds text from the herd count and property description, e.g. Plantel 40 and "Sítio"
        /// give "40 animais em Sítio"; a null description yields "40 animais em ".
        /// </summary>
        public override string ToString()
        {
            return Plantel + " animais em " +Descricao_Propriedade;
        }
    }
}
