#!/usr/bin/env python3
# Stand-in for the Xamarin.Android resource build step: compiles the app's Resources/ with aapt and
# turns aapt's R.txt into the C# Resource class (Resource.Id.x, Resource.Layout.x, ...).
# usage: resource_designer.py MANIFEST RESDIR FRAMEWORK_APK WORKDIR OUT_CS NAMESPACE [ALIAS_NAMESPACE ...]
# Each ALIAS_NAMESPACE gets a Resource class deriving from the app's, so code that names the class
# under another namespace (ALIAS.Resource.Id.x) reaches the same constants.
import os, re, shutil, subprocess, sys

manifest, resdir, framework, work, out_cs, namespace = sys.argv[1:7]
aliases = sys.argv[7:]

# aapt takes only [a-z0-9_.] file names; like Xamarin.Android, the files are staged under
# lowercase names and the C# names keep the case of the original file names.
stage = os.path.join(work, "res")
shutil.rmtree(stage, ignore_errors=True)
original = {}
for folder in sorted(os.listdir(resdir)):
    src = os.path.join(resdir, folder)
    if not os.path.isdir(src):
        continue
    os.makedirs(os.path.join(stage, folder), exist_ok=True)
    for name in sorted(os.listdir(src)):
        base = name.split(".", 1)[0]
        shutil.copyfile(os.path.join(src, name), os.path.join(stage, folder, name.lower()))
        original[(folder.split("-", 1)[0], base.lower())] = base

gen = os.path.join(work, "gen")
os.makedirs(gen, exist_ok=True)
subprocess.run(["aapt", "package", "-f", "-m", "-J", gen, "-M", manifest, "-S", stage, "-I", framework,
                "--output-text-symbols", work], check=True)

# R.txt type names to the nested class names of the Xamarin.Android Resource class
classes = {"anim": "Animation", "animator": "Animator", "array": "Array", "attr": "Attribute", "bool": "Boolean",
           "color": "Color", "dimen": "Dimension", "drawable": "Drawable", "font": "Font", "id": "Id",
           "integer": "Integer", "interpolator": "Interpolator", "layout": "Layout", "menu": "Menu",
           "mipmap": "Mipmap", "plurals": "Plurals", "raw": "Raw", "string": "String", "style": "Style",
           "styleable": "Styleable", "transition": "Transition", "xml": "Xml"}
# resource names that are C# keywords get the @ prefix
keywords = set("abstract as base bool break byte case catch char checked class const continue decimal default delegate do double else enum event explicit extern false finally fixed float for foreach goto if implicit in int interface internal is lock long namespace new null object operator out override params private protected public readonly ref return sbyte sealed short sizeof stackalloc static string struct switch this throw true try typeof uint ulong unchecked unsafe ushort using virtual void volatile while".split())
members = {}
for line in open(os.path.join(work, "R.txt")):
    m = re.match(r"(int\[\]|int) (\w+) (\w+) (.*)", line.strip())
    if not m:
        continue
    kind, rtype, name, value = m.groups()
    name = original.get((rtype, name), name)
    if name in keywords:
        name = "@" + name
    if kind == "int[]":
        decl = "public static int[] %s = new int[] %s;" % (name, value)
    else:
        decl = "public const int %s = %s;" % (name, value)
    members.setdefault(classes.get(rtype, rtype.capitalize()), []).append(decl)
    # aapt takes file names in lower case, so the code may name a file resource in lower case too
    # (Menu_Consulta.xml is also Resource.Menu.menu_consulta)
    lower = name.lower()
    if kind == "int" and lower != name and (rtype, lower) in original and lower not in keywords:
        members[classes.get(rtype, rtype.capitalize())].append("public const int %s = %s;" % (lower, value))

lines = ["// Generated at build time from aapt's R.txt by stubs/Mono.Android/build/resource_designer.py.",
         "namespace " + namespace, "{", "\tpublic partial class Resource", "\t{"]
for cls in sorted(members):
    lines += ["\t\tpublic partial class " + cls, "\t\t{"]
    lines += ["\t\t\t" + d for d in members[cls]]
    lines += ["\t\t}", ""]
lines += ["\t}", "}", ""]
for alias in aliases:
    lines += ["namespace " + alias, "{", "\tpublic class Resource : global::%s.Resource { }" % namespace, "}", ""]
text = "\n".join(lines)
open(out_cs, "w").write(text)
