/*
 * Holds two static flags and a nullable long ID, initially -1, all shared process-wide and
 * settable from anywhere.
 */
using System;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.activities.parceiro
{
    public static class MaquinaSMController
    {
        public static Boolean Enovo { get; set; }

        public static Boolean editando { get; set; }

        public static long? IDProdutoSuportaMonitor { get; set; } = -1;

    }
}
