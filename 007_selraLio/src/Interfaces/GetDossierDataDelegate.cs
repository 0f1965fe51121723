/*
 * A parameterless callback that returns a list of SimpleDossierInfo items.
 */
using System.Collections.Generic;
using _selraLio.Dossiers;

namespace _selraLio.Interfaces;

public delegate List<SimpleDossierInfo> GetDossierDataDelegate();
