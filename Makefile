# Builds the stand-ins in stubs/bin, then the program and the tests; runs them with the stand-ins.
export LD_LIBRARY_PATH := $(CURDIR)/stubs/bin
export MONO_PATH := $(CURDIR)/stubs/bin

EXE := src/bin/Debug/net48/EverestFirmwareDownload.exe
STUBS := stubs/bin/libwinapi.so stubs/bin/libvgio32.so stubs/bin/System.Management.dll

.PHONY: all build test run

all: build
	dotnet build tests

build: $(STUBS)
	dotnet build src

stubs/bin/libwinapi.so: stubs/winapi.c
	mkdir -p stubs/bin
	gcc -shared -fPIC -o $@ $< -lX11

stubs/bin/libvgio32.so: stubs/vgio32.c
	mkdir -p stubs/bin
	gcc -shared -fPIC -o $@ $<

stubs/bin/System.Management.dll: stubs/System.Management.cs
	mkdir -p stubs/bin
	mcs -target:library -out:$@ $<

test: $(STUBS)
	xvfb-run -a dotnet test tests

run: build
	mono $(EXE) $(ARGS)
