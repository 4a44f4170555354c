#!/usr/bin/env bash
# Stand-in for what Windows with the .NET Framework 4.8 holds in its registry: the key that tells
# the framework is installed (HKLM\SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full, Version and
# Install=1). It writes the key into Mono's registry (LocalMachine), where the programs read it.
set -euo pipefail
csharp -e 'using(var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full")) { key.SetValue("Version", "4.8.09032"); key.SetValue("Install", 1); }' >/dev/null
