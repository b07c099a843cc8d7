# make: builds the sample, the stand-ins and the tests. make test: runs the tests under Xvfb.
# make run: starts the sample on the current DISPLAY.
STUBS = $(CURDIR)/stubs
# Every Mono process loads the user32 stand-in first, and finds it for DllImport("user32.dll").
MONO = LD_PRELOAD=$(STUBS)/user32/libuser32.so LD_LIBRARY_PATH=$(STUBS)/user32 mono --debug
WINFORMS = -r:System.Windows.Forms.dll -r:System.Drawing.dll

all: bin/MPCHCtest.exe stubs/user32/libuser32.so stubs/mpc-hc/bin/mpc-hc.exe tests/bin/Tests.exe

bin/MPCHCtest.exe: MPCHCtest.csproj $(wildcard src/*.cs src/*.resx src/*/*.cs)
	xbuild /nologo /verbosity:quiet MPCHCtest.csproj

stubs/user32/libuser32.so: stubs/user32/user32.c
	gcc -shared -fPIC -O2 -Wall -o $@ $< -lX11

stubs/mpc-hc/bin/mpc-hc.exe: stubs/mpc-hc/MpcHc.cs
	mkdir -p $(@D) && mcs -nologo -target:winexe -out:$@ $(WINFORMS) $<

tests/bin/Tests.exe: tests/Tests.cs bin/MPCHCtest.exe
	mkdir -p $(@D) && cp bin/MPCHCtest.exe $(@D)/ && mcs -nologo -debug -out:$@ $(WINFORMS) -r:$(@D)/MPCHCtest.exe $<

# The player registers itself first, as installing MPC-HC would.
test: all
	$(MONO) stubs/mpc-hc/bin/mpc-hc.exe /regall
	xvfb-run -a env $(MONO) tests/bin/Tests.exe

run: all
	$(MONO) stubs/mpc-hc/bin/mpc-hc.exe /regall
	$(MONO) bin/MPCHCtest.exe

clean:
	rm -rf bin obj tests/bin stubs/mpc-hc/bin stubs/user32/libuser32.so

.PHONY: all test run clean
