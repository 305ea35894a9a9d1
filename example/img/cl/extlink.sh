#!/bin/sh
# Started by the ExtLink control of example/ControlLib.xml.
exec xmessage -center "ExtLink started this program"
