<view />
