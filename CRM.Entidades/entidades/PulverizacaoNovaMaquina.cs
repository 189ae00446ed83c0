using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PULVERIZACAONOVAMAQUINA")]
    public class PulverizacaoNovaMaquina : SyncEntity
    {
        [Key] [Column("IDPULVERIZACAONOVAMAQUINA")]
        public long IDPulverizacaoNovaMaquina { get; set; }
        [Column("DESCRICAOMAQUINA")]
        public string DescricaoMaquina { get; set; }
        [Column("PRESSAODETRABALHO")]
        public string PressaoDeTrabalho { get; set; }
        [Column("VELOCIDADEMEDIA")]
        public string VelocidadeMedia { get; set; }
    }
}
